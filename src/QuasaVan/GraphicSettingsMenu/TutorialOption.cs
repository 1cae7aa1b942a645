/*
 * Turns tutorials on or off by writing four PlayerPrefs flags as a group. Sub-option value 0 sets
 * every flag to 1, value 1 sets every flag to 0, and any other value writes nothing. Selection
 * follows the shadow option: Awake defaults to the first entry, and SetCurrentsuboptionByValue
 * chooses by integer value or falls back to fallBackOption.
 */
using UnityEngine;

namespace QuasaVan.GraphicSettingsMenu
{
    public class TutorialOption : Option
    {
        private void Awake()
        {
            if (currentSubOption.name == "" && subOptionList.Count > 0)
            {
                currentSubOptionIndex = 0;
                currentSubOption = subOptionList[currentSubOptionIndex];
                UpdateSuboptionText();
            }
        }

        /// <summary>
        /// All four keys always receive the same value, so the individual tutorials cannot be
        /// toggled separately from this menu.
        /// </summary>
        public override void Apply()
        {
            if (currentSubOption.integerValue == 0)
            {
                PlayerPrefs.SetInt("TutorialStart", 1);
                PlayerPrefs.SetInt("TutorialKindergarden", 1);
                PlayerPrefs.SetInt("TutorialLaboratory", 1);
                PlayerPrefs.SetInt("TutorialTurret", 1);
            }

            if (currentSubOption.integerValue == 1)
            {
                PlayerPrefs.SetInt("TutorialStart", 0);
                PlayerPrefs.SetInt("TutorialKindergarden", 0);
                PlayerPrefs.SetInt("TutorialLaboratory", 0);
                PlayerPrefs.SetInt("TutorialTurret", 0);              
            }
        }

        /// <summary>
        /// The first sub-option with a matching integerValue wins. With no match, fallBackOption is
        /// used; with an empty list, only an error is logged.
        /// </summary>
        public void SetCurrentsuboptionByValue(int v)
        {
            if (subOptionList.Count > 0)
            {
                foreach (SubOption subOption in subOptionList)
                {
                    if (subOption.integerValue == v)
                    {
                        currentSubOption = subOption;
                        currentSubOptionIndex = currentSubOption.indexInList;
                        UpdateSuboptionText();
                        return;
                    }
                }

                Debug.LogWarning("Suboption with value : " + v + " ,not found in :" + gameObject.name + ",using fallback option instead");
                currentSubOption = fallBackOption;
                currentSubOptionIndex = fallBackOption.indexInList;

            }
            else
            {
                Debug.LogError("No items in suboption list : " + gameObject.name);
            }
        }
    }
}
