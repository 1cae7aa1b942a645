/*
 * Plays UI sounds on pointer events through the audio sources on MainMenuController.Ins. A
 * button's own clips replace the shared defaults when they are assigned.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class ButtonTrigger : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
{
    public AudioClip clickSound;
    public AudioClip hoverSound;
    public bool Click = true;
    public void OnPointerClick(PointerEventData eventData)
    {
        // Setting Click to false silences only the click, not the hover.
        if (Click)
        {
            if (clickSound)
            {
                MainMenuController.Ins.ClickS.PlayOneShot(clickSound);
            }
            else
            {
                MainMenuController.Ins.ClickS.PlayOneShot(MainMenuController.Ins.ClickC);
            }
        }
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        if (hoverSound)
        {
            // A custom hover clip plays through the click source; only the default hover clip goes
            // through HoverS.
            MainMenuController.Ins.ClickS.PlayOneShot(hoverSound);
        }
        else
        {
            MainMenuController.Ins.HoverS.PlayOneShot(MainMenuController.Ins.HoverC);
        }
        
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        
    }
}
