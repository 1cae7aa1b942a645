/*
 * Turns clicks on a UI element into queue edits on a SotaSpecProdaction for the item named by
 * Name, and keeps Main in menu mode while the pointer is over the element.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class QueueTrigger : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public string Name;
    public SotaSpecProdaction prodaction;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Adding needs a left click and a bee count below Main.Ins.MaxBees; with 10 of 10 bees,
        // any click plays the block sound and bolds the bee counter instead.
        if (Main.Ins.Bees.Count < Main.Ins.MaxBees)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                prodaction.AddInQueue(Name);
            }
        }
        else
        {
            SoundManager.SM.BuildBlock.Play();
            MainMenuController.Ins.BeeTB.MakeBolder();
        }
        // A right click removes from the queue, under the cap or at it.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            prodaction.RemoveFromQueue(Name);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Main.Ins.MenuMode = true;
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        Main.Ins.MenuMode = false;
    }
}
