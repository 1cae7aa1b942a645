/*
 * A click with any button except the middle one clears the TabGroup selection. It also closes the
 * research menu through SwitchLabeMenu if that menu is open.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class WaterTrigger : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Middle)
        {
            TabGroup.Ins.Deselect();
            if (GameMenuController.Ins.ResearchMenu.activeSelf)
            {
                GameMenuController.Ins.SwitchLabeMenu();
            }
        }
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
