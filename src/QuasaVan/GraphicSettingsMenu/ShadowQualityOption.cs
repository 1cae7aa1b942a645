/*
 * Maps the selected shadow sub-option onto the sun light. Value 0 turns shadows off, and values 1,
 * 2 and 3 switch to hard shadows with an HDRP shadow resolution of 512, 1024 or 4096. Awake picks
 * the first sub-option when none has been chosen. SetCurrentsuboptionByValue selects a sub-option
 * by its integer value. Apply reads whichever sub-option is current and writes it to the light.
 */
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;

namespace QuasaVan.GraphicSettingsMenu
{




  

    public class ShadowQualityOption : Option
    {
        /// <summary>
        /// Apply dereferences this without a null check, so it must be assigned before Apply runs.
        /// </summary>
        public Light Sun;
    
        /// <summary>
        /// An empty name marks the current sub-option as unset; the first list entry is chosen only
        /// when the list has at least one item.
        /// </summary>
        private void Awake()
        {
            if (currentSubOption.name == "" && subOptionList.Count>0)
            {
                currentSubOptionIndex = 0;
                currentSubOption = subOptionList[currentSubOptionIndex];
                UpdateSuboptionText();
            }
        }

        /// <summary>
        /// Values outside 0–3 leave the light untouched; when the light has no
        /// HDAdditionalLightData, only the shadow type changes and the resolution stays as it was.
        /// </summary>
        public override void Apply()
        {
            if (currentSubOption.integerValue == 0)
            {
                Sun.shadows = LightShadows.None;
            }

            if (currentSubOption.integerValue == 1)
            {
                Sun.shadows = LightShadows.Hard;
                var ad = Sun.GetComponent<HDAdditionalLightData>();
                if (ad != null)
                {
                    ad.SetShadowResolution(512);
                }
            }

            if (currentSubOption.integerValue == 2)
            {
                Sun.shadows = LightShadows.Hard;
                var ad = Sun.GetComponent<HDAdditionalLightData>();
                if (ad != null)
                {
                    ad.SetShadowResolution(1024);
                }
            }

            if (currentSubOption.integerValue == 3)
            {
                Sun.shadows = LightShadows.Hard;
                var ad = Sun.GetComponent<HDAdditionalLightData>();
                if (ad != null)
                {
                    ad.SetShadowResolution(4096);
                }
            }


        }


        /// <summary>
        /// The search is linear, so if several sub-options share the same integer value, the
        /// earliest one in the list wins.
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

                // This point is reached only when nothing matched. An empty list is handled below:
                // it logs an error and leaves the current selection unchanged.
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
