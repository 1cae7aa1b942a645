/*
 * Runs a coroutine-based research timer for a card: СonductResearches shows the timer panel and
 * waits the card's TimeResearch, not scaled by ReserchSpeed, while Update counts the displayed
 * seconds down. When the wait ends, it hides the panel, marks the card Researched and opens the
 * following cards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Researches : MonoBehaviour
{
    public Text TextTimer;
    public GameObject TimerPanel;
    float TimerResearch;
    private void Update()
    {
        if (TimerResearch > 0)
        {
            TimerResearch -= Time.deltaTime;
            TextTimer.text = ((int)TimerResearch).ToString();
        }
    }
    public void СonductResearches(CardsControl cc)
    {
        StartCoroutine(TimerSuccessfulResearch(cc, cc.Card.TimeResearch));
        TimerResearch = cc.Card.TimeResearch;
        TimerPanel.SetActive(true);
    }
    IEnumerator TimerSuccessfulResearch(CardsControl cc, float TimeResearch)
    {
        Debug.Log("1");
        yield return new WaitForSeconds(TimeResearch);
        SuccessfulResearch(cc);
    }
    public void SuccessfulResearch(CardsControl cc)
    {
        TimerPanel.SetActive(false);
        cc.Card.Stage = ResearchesCards.CardStage.Researched;
        cc.OpenNextCards();
    }
}
