/*
 * A single shared tooltip, reached through the static T, that follows the mouse. Show fills in the
 * header, the content and coloured cost icons, then picks a pivot corner from the mouse's screen
 * half. LateUpdate keeps it on the cursor and hides it once the object that triggered it is
 * deactivated. Hide clears the text and icons, so every Show starts blank.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ToolTip : MonoBehaviour
{
    public TextMeshProUGUI header;
    public TextMeshProUGUI content;
    public LayoutElement layout;
    public RectTransform rect;
    public ToolTipTrigger trigger;
    public int charWrap;
    public List<TextMeshProUGUI> CostTexts;
    public List<Image> CostImages;
    public List<Color> cls;
    public Vector2 pos;
    public static ToolTip T;
    void Awake()
    {
        // The first instance keeps T; later ones leave it unchanged.
        if (T != null)
        {
            return;
        }

        T = this;
    }
    void Start()
    {
        rect = GetComponent<RectTransform>();
        this.gameObject.SetActive(false);
    }
    private void LateUpdate()
    {
        if (!trigger.gameObject.activeSelf)
        {
            Hide();
        }
        // Long text turns on the LayoutElement so that its layout settings apply.
        if (header.text.Length > charWrap || (content.text!=null && content.text.Length > charWrap))
        {
            layout.enabled = true;
        }
        else
        {
            layout.enabled = false;
        }
        rect.position = RectTransformUtility.PixelAdjustPoint(Input.mousePosition, this.rect, MainMenuController.Ins.canvas);
    }


    public void SetText(string content, string header = "")
    {
        if (string.IsNullOrEmpty(header))
        {
            this.header.gameObject.SetActive(false);
            this.header.text = "";
        }
        else
        {
            this.header.gameObject.SetActive(true);
            this.header.text = header;
        }
        this.content.text = content;
        // The font is chosen by the current language's index in LangsFonts.
        this.header.font = Localisation.Ins.LangsFonts[(int)Localisation.language];
        this.content.font = Localisation.Ins.LangsFonts[(int)Localisation.language];

    }
    public void Show(string content, string header, List<Res> cost)
    {
        Hide();
        this.gameObject.SetActive(true);
        if (cost != null)
        {
            // CostImages needs at least cost.Count entries. cls indices 0 to 6 go to Pilca,
            // Nectar, Vosk, Med, Ambrosia, Ucrep and Egg; any other type keeps the icon's
            // previous colour.
            for (int i = 0; i < cost.Count; i++)
            {
                CostImages[i].gameObject.SetActive(true);
                if (cost[i].type == Main.StoreType.Pilca)
                {
                    CostImages[i].color = cls[0];
                }
                if (cost[i].type == Main.StoreType.Nectar)
                {
                    CostImages[i].color = cls[1];
                }
                if (cost[i].type == Main.StoreType.Vosk)
                {
                    CostImages[i].color = cls[2];
                }
                if (cost[i].type == Main.StoreType.Med)
                {
                    CostImages[i].color = cls[3];
                }
                if (cost[i].type == Main.StoreType.Ambrosia)
                {
                    CostImages[i].color = cls[4];
                }
                if (cost[i].type == Main.StoreType.Ucrep)
                {
                    CostImages[i].color = cls[5];
                }
                if (cost[i].type == Main.StoreType.Egg)
                {
                    CostImages[i].color = cls[6];
                }
            }
        }
        SetText(content, header);
        var mousePos = (Vector2)Input.mousePosition;
        float pivotX;
        float pivotY;
        pivotX = mousePos.x;
        pivotY = mousePos.y;

        // Example: the mouse at x 1500 on a 1920-wide screen gives 0.78, so pivotX becomes 1 and
        // the box opens to the left of the cursor.
        pivotX = Mathf.Clamp01(pivotX / Screen.width);
        pivotY = Mathf.Clamp01(pivotY / Screen.height);

        if (pivotX > 0.5f)
        {
            pivotX = 1;
        }
        else
        {
            pivotX = 0;
        }
        if (pivotY > 0.5f)
        {
            pivotY = 1;
        }
        else
        {
            pivotY = 0;
        }
        rect.pivot = new Vector2(pivotX, pivotY);
    }
    public void Hide()
    {
        this.gameObject.SetActive(false);
        // An empty header also hides the header object through SetText.
        SetText("", "");
        foreach (Image im in CostImages)
        {
            im.gameObject.SetActive(false);
        }
    }

}
