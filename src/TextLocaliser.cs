/*
 * Writes the localised text into a TextMeshPro or legacy Text on the same object. For TextMeshPro
 * it also sets the font for the current language, taken from Localisation.Ins.LangsFonts, and the
 * optional material.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TextLocaliser : MonoBehaviour
{
    private TextMeshProUGUI text;
    private Text textUI;
    public LocalisedString localisedString;
    public Material textMat;


    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
        textUI = GetComponent<Text>();
        ReFresh();
    }

    public virtual void ReFresh()
    {
        if (text != null)
        {
            text.text = localisedString.value;
            text.font = Localisation.Ins.LangsFonts[(int)Localisation.language];
            if (textMat)
            {
                text.fontSharedMaterial = textMat;
            }
        }
        if (textUI != null)
        {
            textUI.text = localisedString.value;
        }
    }
    /// <summary>
    /// The first OnEnable runs before Start, while both component fields are still null, so that
    /// call changes nothing; Start fills the fields and refreshes.
    /// </summary>
    private void OnEnable()
    {
        ReFresh();
    }
}
