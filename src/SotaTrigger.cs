/*
 * Routes pointer events to the Sota on the same object. Left clicks go to Main.Ins.SotaClick
 * unless UnUse is set, and hovering calls the Sota's Enter and Exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SotaTrigger : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public bool UnUse;
    public Sota sota;
    public void Start()
    {
        sota = GetComponent<Sota>();
        if (sota != null)
        {
            // UnUse is copied once at Start, so later changes on the Sota are not seen.
            UnUse = sota.UnUse;
        }
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!UnUse)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Main.Ins.SotaClick(transform);
            }
        }
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (sota)
        {
            sota.Exit();

        }
        else
        {
            // Looks the Sota up lazily when Start found none.
            sota = GetComponent<Sota>();
            sota.Exit();
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (sota)
        {
            sota.Enter();

        }
        else
        {
            sota = GetComponent<Sota>();
            sota.Enter();
        }
    }
}
