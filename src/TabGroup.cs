/*
 * Runs the build menu's tabs. selectedTab, shared by every method, decides the colours: ResetTabs
 * paints all other tabs NormalColor and hides their pages, skipping the selected tab and its
 * parent. Selecting a tab first calls Deselect, which falls back to the first tab, and then
 * overrides the selection and the panels. A non-first tab fills CustomPan with one spawned button
 * per opened Constraction. Spawned buttons live in Buttons, and on every panel switch they are
 * destroyed and the list is cleared.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

public class TabGroup : MonoBehaviour
{
    public List<GroupButton> tabButtons;

    [Space(30)]
    public Color SelectedColor;
    public Color NormalColor;
    public Color HoverColor;

    [Space(30)]
    public GroupButton selectedTab;

    public GameObject FirstPan;
    public GameObject BuildPan;
    public GameObject CustomPan;
    public GameObject ScrollPan;
    public ScrollRect scrollRect;
    public List<GameObject> Buttons;
    public GameObject ButtonPref;
    public TextMeshProUGUI BuildName;

    public static TabGroup Ins;

    void Awake()
    {
        // The first instance keeps Ins, and later ones leave it unchanged.
        if (Ins != null)
            return;
        Ins = this;
    }
    void Start()
    {
        MakeFirst();
    }
    public void ScrollRight()
    {
        // A normalized position of 1 is the right end of the scroll content, and 0 is the left
        // end.
        scrollRect.horizontalNormalizedPosition = 1f;
    }

    public void ScrollLeft()
    {
        scrollRect.horizontalNormalizedPosition = 0;
    }
    public void BuildSelect()
    {
        // With no selection, ResetTabs paints every tab normal and hides all pages.
        selectedTab = null;
        ResetTabs();
        FirstPan.SetActive(false);
        BuildPan.SetActive(true);
        CustomPan.SetActive(false);
        ScrollPan.SetActive(false);
        foreach (GameObject obj in Buttons)
        {
            Destroy(obj);
        }
        Buttons.Clear();
    }
    public void Deselect()
    {
        BuildName.text = "";
        // Unity's bool check is also false for a destroyed object, and the current object is
        // un-highlighted before its reference is dropped.
        if (Main.Ins.CurentSota)
            Main.Ins.CurentSota.UnCurMat();
        Main.Ins.CurentSota = null;
        foreach (GameObject obj in Buttons)
        {
            Destroy(obj);
        }
        Buttons.Clear();
        ResetTabs();
        MakeFirst();
    }
    public void MakeFirst()
    {
        // tabButtons must hold at least one entry, or this index throws.
        selectedTab = tabButtons[0];
        ResetTabs();
        tabButtons[0].Background.color = SelectedColor;
        FirstPan.SetActive(true);
        BuildPan.SetActive(false);
        CustomPan.SetActive(false);
        ScrollPan.SetActive(false);
        foreach (GameObject obj in Buttons)
        {
            Destroy(obj);
        }
        Buttons.Clear();
    }
    public void OnTabSelected(GroupButton button)
    {
        // Deselect ends in MakeFirst, so tab 0 and FirstPan are briefly selected before the lines
        // below replace them.
        Deselect();
        selectedTab = button;
        ResetTabs();

        if (button != null)
        {
            button.Background.color = SelectedColor;
        }
        if (button != null)
        {
            if (button.First == true)
            {
                FirstPan.SetActive(true);
                CustomPan.SetActive(false);
                ScrollPan.SetActive(false);
                BuildPan.SetActive(false);
            }
            else
            {
                CustomPan.SetActive(true);
                ScrollPan.SetActive(true);
                FirstPan.SetActive(false);
                BuildPan.SetActive(false);
                foreach (GameObject obj in Buttons)
                {
                    Destroy(obj);
                }
                Buttons.Clear();


                foreach (Constraction C in button.Buildings)
                {

                    if (C.Opened == true)
                    {
                        GameObject NewButton = Instantiate(ButtonPref, CustomPan.transform);
                        NewButton.transform.GetChild(0).GetComponent<Image>().sprite = C.Icon;
                        // C is the foreach variable, which is fresh on each iteration in C# 5 and
                        // later, so each button calls MenuButton with its own construction.
                        NewButton.transform.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => Main.Ins.MenuButton(C));
                        var TT = NewButton.GetComponent<ToolTipTrigger>();
                        TT.Header = C.Header;
                        TT.Content = C.Content;
                        {
                            List<Res> Cost = null;
                            // Free constructions show a null cost in their tooltip, and the others
                            // show ResourcesBuildAdd.
                            if (C.ForFree == false)
                                Cost = C.ResourcesBuildAdd;
                            TT.Cost = Cost;
                        }
                        Buttons.Add(NewButton);
                    }

                }
                // Shows the tab's pages, highlights each page's parent, and marks the page at
                // index 0 as selected.
                foreach (GroupButton Page in button.Pages)
                {
                    Page.gameObject.SetActive(true);
                    Page.parent.Background.color = SelectedColor;
                    if (button.Pages.IndexOf(Page) == 0)
                    {
                        Page.Background.color = SelectedColor;
                    }
                }
            }


        }
        // This runs even when button is null.
        GameMenuController.Ins.RubberChange(2);
    }
    public void OnTabEnter(GroupButton button)
    {
        ResetTabs();

        {
            // The hover colour is skipped for the already selected tab, so that tab keeps
            // SelectedColor.
            if (selectedTab == null || button != selectedTab)
                button.Background.color = HoverColor;
        }
    }
    public void OnTabExit(GroupButton button)
    {
        ResetTabs();
    }
    public void ResetTabs()
    {
        foreach (GroupButton button in tabButtons)
        {
            // Skipping the selected tab's parent keeps a page's parent tab highlighted, and its
            // pages visible, while that page is selected.
            if (selectedTab == null || (button != selectedTab && button != selectedTab.parent))
            {

                button.Background.color = NormalColor;


                foreach (GroupButton Page in button.Pages)
                {
                    Page.Background.color = NormalColor;
                    Page.gameObject.SetActive(false);
                }

            }
        }
    }


}
