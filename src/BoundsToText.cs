/*
 * Resizes its RectTransform to the rendered text bounds every frame. On the first frame it turns
 * off the layout group's child width expansion, then switches it back on in every later frame.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class BoundsToText: MonoBehaviour
{
    TextMeshProUGUI Text;
    RectTransform Rect;
    public HorizontalLayoutGroup HLG;
    bool started;
    void Start()
    {
        Text=GetComponent<TextMeshProUGUI>();
        Rect = GetComponent<RectTransform>();
        if (HLG == null)
        {
            HLG = GetComponent<HorizontalLayoutGroup>();
        }
    }

    // Update is called once per frame
   void Update()
    {
        Rect.sizeDelta=Text.textBounds.size;
        if(HLG)
        {
            if (!started)
            {
                HLG.childForceExpandWidth = false;
                started = true;
            }
            else
            {
                HLG.childForceExpandWidth = true;
            }
            
        }
    }
}
