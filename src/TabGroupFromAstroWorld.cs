/*
 * Switches between tab pages so that only the page of the last clicked button is shown. Each Tab
 * pairs a button with its page, and Start wires every button to onTabClick. ResetTabs runs on each
 * enable and again at start; it hides all pages and, when FirstOn is set, shows the first one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TabGroupFromAstroWorld : MonoBehaviour
{
    public List<Tab> Tabs;

    public bool FirstOn;

    private void OnEnable()
    {
       
            ResetTabs();
        
            
    }

    // Start is called before the first frame update
    void Start()
    {     
            foreach (Tab tabs in Tabs)
            {
                // foreach gives each iteration its own variable, so every listener passes its own
                // button.
                tabs.tab.onClick.AddListener(delegate { onTabClick(tabs.tab); });
            }

            ResetTabs();
        
       
    }

    private void ResetTabs()
    {
        foreach (Tab tabs in Tabs)
        {
            if (tabs.page)
            {
                tabs.page.SetActive(false);
            }

            if (FirstOn)
            {
                if (Tabs.IndexOf(tabs) == 0)
                {
                    tabs.page.SetActive(true);

                }
            }
        }
    }

    public void onTabClick(Button tab)
    {
        foreach(Tab tabs in Tabs)
        {
            if (tabs.page)
            {
                if (tabs.tab == tab)
                {
                    tabs.page.SetActive(true);
                }
                else
                {
                    tabs.page.SetActive(false);
                }
            }
            else
            {
                Debug.LogError("Tab has no page");
            }

           

        }
    }
}

[System.Serializable]
public class Tab
{
    public Button tab;
    public GameObject page;

}
