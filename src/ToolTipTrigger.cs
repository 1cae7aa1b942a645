/*
 * On hover, shows the shared ToolTip with this object's localised texts and cost list. It also
 * registers itself as the trigger, so the tooltip hides if this object deactivates; leaving hides
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
public class ToolTipTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public LocalisedString Header;
    public LocalisedString Content;
    public bool DelBr;
    public List<Res> Cost;
    public void OnPointerEnter(PointerEventData eventData)
    {
        string header = Header.value;
        // DelBr strips <br> and collapses double spaces, in the header only.
        if (DelBr)
        {
            header = header.Replace("<br>", "");
            header = header.Replace("  ", " ");
        }
        ToolTip.T.Show(Content.value, header, Cost);
        ToolTip.T.trigger = this;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        ToolTip.T.Hide();
    }
}
