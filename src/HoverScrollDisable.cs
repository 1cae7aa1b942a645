/*
 * Sets CameraController.Ins.isScrolling to true while the pointer is over this UI element and to
 * false when it leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class HoverScrollDisable : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        CameraController.Ins.isScrolling = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        CameraController.Ins.isScrolling = false;
    }
}
