/*
 * Base of the settings-menu options: a list of sub-options, the one chosen, and the one to fall back
 * on. UpdateSuboptionText shows the chosen sub-option's name in the option's label; each option
 * applies its choice in Apply.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace QuasaVan.GraphicSettingsMenu
{
    public abstract class Option : MonoBehaviour
    {
        public TextMeshProUGUI subOptionText;
        public SubOption currentSubOption;
        public int currentSubOptionIndex;
        public List<SubOption> subOptionList = new List<SubOption>();
        public SubOption fallBackOption;

        public void UpdateSuboptionText()
        {
            if (subOptionText != null)
            {
                subOptionText.text = currentSubOption.name;
            }
        }

        public abstract void Apply();
    }
}
