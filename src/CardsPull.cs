/*
 * Holds the list of all research cards and keeps a single research running by disabling the start
 * button and first icon row on every other card. Start resets each card asset to its StartStage,
 * StartReserches locks the rest around the active card and EndReserches unlocks them again; both
 * skip NewEra cards.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CardsPull : MonoBehaviour
{
    public static CardsPull ins;
    public Constraction Lab1;
    public Constraction Lab2;
    public Constraction Lab3;
    public Material SotaOneOriginal;
    public Material SotaTwoOriginal;
    public Material SotaOne;
    public Material SotaTwo;
    public Material SotaOne3LVL;
    public Material SotaTwo3LVL;

    private void Awake()
    {
        // The first instance to wake keeps the static reference; later ones leave it unchanged.
        if (ins != null) return;
        ins = this;
    }

    public List<CardsControl> CcPul;
    private void Start()
    {
        foreach (CardsControl i in CcPul)
        {
            i.Card.Stage = i.Card.StartStage;
            i.RefreshStage();
        }
    }
    public CardsControl ActiveCard;
    /// <summary>
    /// Picks a card in CollectingResources or Research, the last in list order if several qualify,
    /// and locks around it, or unlocks every card when none is active.
    /// </summary>
    public void CheckReserches()
    {
        ActiveCard = null;
        foreach (CardsControl i in CcPul)
        {
            if (i.Card.Stage == ResearchesCards.CardStage.CollectingResources || i.Card.Stage == ResearchesCards.CardStage.Research)
            {
                ActiveCard = i;
            }
        }
        if (ActiveCard != null)
        {
            StartReserches(ActiveCard);
        }
        else
        {
            EndReserches(null);
        }
    }
    public void StartReserches(CardsControl cc)
    {
        foreach (CardsControl i in CcPul)
        {
            if(i != cc && !i.NewEra)
            {
                foreach (Image j in i.ResIcon1)
                {
                    j.enabled = false;
                }
                i.StartResButton.interactable = false;
            }
        }
    }
    public void EndReserches(CardsControl cc)
    {
        foreach (CardsControl i in CcPul)
        {
            if (i != cc && !i.NewEra)
            {
                foreach (Image j in i.ResIcon1)
                {
                    j.enabled = true;
                }
                i.StartResButton.interactable = true;
            }
        }
    }
}
