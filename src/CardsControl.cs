/*
 * Drives one research card in the laboratory menu through its stages, showing the panel, resource
 * icons and timer that match the stage stored in its ResearchesCards asset. A player start goes
 * through ActivateResearch, which configures the laboratory's input storages and has CardsPull
 * lock the other cards. Update then polls SearchResource until the storages are filled, after
 * which Researches counts down the sped-up time. When the timer ends, the card unlocks the others,
 * promotes the cards after it and applies its upgrades in CardOpenResearch. The card asset, the
 * LabProdaction.Ins storage slots and CardsPull are shared state, and slot i is tied to required
 * resource i.
 */
using System.Collections.Generic;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CardsControl : MonoBehaviour
{
    /// <summary>
    /// RefreshStage shows one of these four panels per stage; hidden shows none and Researched
    /// shows only the last.
    /// </summary>
    [Header("Состояния")]
    public GameObject NotReady;
    public GameObject ReadyRes;
    public GameObject Research;
    public GameObject Researched;

    /// <summary>
    /// Load trims ResIcon1 and ResIcon2 to the card's required count; index i in these lists stands
    /// for Card.ReqRes[i] and storage slot i.
    /// </summary>
    [Header("Иконки ресурсов")]
    public List<Image> ResIcon1;
    public List<Image> ResIcon2;
    public List<Image> CheckRes;

    [Header("Названия и описания")]
    public List<TextLocaliser> Header;
    public List<ToolTipTrigger> Content;

    [Header("Белая и цветная иконка")]
    public List<Image> CardImage;
    public List<Image> CardImageWhite;

    [Header("Другое")]
    public TextMeshProUGUI TextTimer;
    public Image PanelTimer;
    /// <summary>
    /// OpenNextCards unlocks cards one level ahead through these; each must carry a CardsControl
    /// with a non-null NextCards of its own.
    /// </summary>
    public GameObject[] NextCards;
    public ResearchesCards Card;
    public Button StartResButton;

    [Header("Цвета ресурсов")]
    public Color MedColor;
    public Color VoskColor;
    public Color PilcaColor;
    public Color AmbrosiaColor;
    public Color NectarColor;
    public Color UkrepColor;

    [Header("Красный и зелёный")]
    public Color ColorReady;
    public Color ColorNotReady;

    /// <summary>
    /// Seconds left in the Research stage. RefreshStage resets it to TimeResearch times
    /// ReserchSpeed in every earlier stage and resumes it from Card.RemainingTime during Research.
    /// </summary>
    float TimerResearch;

    public LabProdaction labaratory;

    /// <summary>
    /// Update does nothing until startcheck passes 1; it grows by the fixed time step once per
    /// rendered frame, so the wait is counted in frames, about 50 at a 0.02 step.
    /// </summary>
    float startcheck;
    bool settled;
    void Update()
    {
        if (!settled)
        {
            startcheck += Time.fixedDeltaTime;
            if(startcheck > 1)
            {
                settled = true;
            }
            return;
        }

        if (LabProdaction.Ins == null)
        {
            return;
        }

        // In CollectingResources the card checks the storages each frame and moves itself to
        // Research once they are filled.
        if (Card.Stage == ResearchesCards.CardStage.CollectingResources)//если в стадии сборки ресурсов
        {
            SearchResource();
        }

        if (Card.Stage == ResearchesCards.CardStage.Research)//если в стадии изучения
        {
            // While the timer runs, this card's storage slots are held with Stop set and
            // ResTaskanie cleared on every frame.
            for(int i= 0;i < Card.ReqRes.Count; i++)
            {
                LabProdaction.Ins.StorageIn[i].Stop = true;
            }

            LabProdaction.Ins.ResTaskanie = false;
            Researches();
        }
    }

    [Header("НОВАЯ ЭРА")]
    public bool NewEra;
    public void Load()
    {
        RefreshStage();
        foreach (Image i in CardImage) { i.sprite = Card.Icon; }
        foreach (Image i in CardImageWhite) { i.sprite = Card.IconWhite; }
        foreach (TextLocaliser t in Header) { t.localisedString = Card.Header; t.ReFresh(); }
        foreach (ToolTipTrigger tooltiptrigger in Content) { tooltiptrigger.Header = Card.Header; tooltiptrigger.Content = Card.Content; if (NewEra) { tooltiptrigger.DelBr = true; } }
        // Counts down from index 5, so each icon list must start with six icons; e.g. six icons
        // and four resources give length 2, removing indexes 5 and 4 and leaving 0 to 3.
        int length = ResIcon1.Count - Card.ReqRes.Count;
        if (length > 0)
        {
            for (int i = 5; i > 5 - length; i--)
            {
                ResIcon1[i].gameObject.SetActive(false); ResIcon1.Remove(ResIcon1[i]);
                ResIcon2[i].gameObject.SetActive(false); ResIcon2.Remove(ResIcon2[i]);
            }
        }
        // Each remaining icon is tinted by the resource at its own index in ReqRes; a type outside
        // these six cases keeps its current color.
        foreach (Image i in ResIcon1)
        {
            if (Card.ReqRes[ResIcon1.IndexOf(i)] == Main.StoreType.Med) { i.color = MedColor; }
            if (Card.ReqRes[ResIcon1.IndexOf(i)] == Main.StoreType.Vosk) { i.color = VoskColor; }
            if (Card.ReqRes[ResIcon1.IndexOf(i)] == Main.StoreType.Pilca) { i.color = PilcaColor; }
            if (Card.ReqRes[ResIcon1.IndexOf(i)] == Main.StoreType.Ambrosia) { i.color = AmbrosiaColor; }
            if (Card.ReqRes[ResIcon1.IndexOf(i)] == Main.StoreType.Nectar) { i.color = NectarColor; }
            if (Card.ReqRes[ResIcon1.IndexOf(i)] == Main.StoreType.Ucrep) { i.color = UkrepColor; }
        }
        foreach (Image i in ResIcon2)
        {
            if (Card.ReqRes[ResIcon2.IndexOf(i)] == Main.StoreType.Med) { i.color = MedColor; }
            if (Card.ReqRes[ResIcon2.IndexOf(i)] == Main.StoreType.Vosk) { i.color = VoskColor; }
            if (Card.ReqRes[ResIcon2.IndexOf(i)] == Main.StoreType.Pilca) { i.color = PilcaColor; }
            if (Card.ReqRes[ResIcon2.IndexOf(i)] == Main.StoreType.Ambrosia) { i.color = AmbrosiaColor; }
            if (Card.ReqRes[ResIcon2.IndexOf(i)] == Main.StoreType.Nectar) { i.color = NectarColor; }
            if (Card.ReqRes[ResIcon2.IndexOf(i)] == Main.StoreType.Ucrep) { i.color = UkrepColor; }
        }
        // A card in the hidden stage is switched off after its visuals have been set up.
        if (Card != null)
        {

            if (Card.Stage == ResearchesCards.CardStage.hidden)
            {
                this.gameObject.SetActive(false);
                return;
            }
        }
        else
        {
            Debug.Log(2);
            this.gameObject.SetActive(false);
        }
    }
    public void Start()
    {
        Load();
    }
    /// <summary>
    /// Applies the finished card's effects to shared game objects, then puts the laboratory back
    /// into its waiting state; it runs from Researches on completion and, for NewEra cards, through
    /// NewEraGo. Every upgrade multiplies the stored value, so factors stack across cards: two
    /// cards with DamageAdd 1.2 leave a bee's DamageAdd at 1.44, and a factor of 1 changes nothing.
    /// </summary>
    public void CardOpenResearch()
    {
        if (Card.branch == ResearchesCards.Branch.Military)
        {
            ResearchesMenuOpenClosed.ins.CountResearchMilitary++;
            ResearchesMenuOpenClosed.ins.UpdateCount();
        }
        if (Card.branch == ResearchesCards.Branch.Bee)
        {
            ResearchesMenuOpenClosed.ins.CountResearchBee++;
            ResearchesMenuOpenClosed.ins.UpdateCount();
        }
        if (Card.branch == ResearchesCards.Branch.Construction)
        {
            ResearchesMenuOpenClosed.ins.CountResearchConstraction++;
            ResearchesMenuOpenClosed.ins.UpdateCount();
        }
        if (Card.constractionOpen != null)
        {
            Card.constractionOpen.Opened = true;
            TabGroup.Ins.OnTabSelected(TabGroup.Ins.selectedTab);
        }
        if (Card.constractionsOpen != null)
        {
            foreach (Constraction i in Card.constractionsOpen)
            {
                i.Opened = true;
            }
            TabGroup.Ins.OnTabSelected(TabGroup.Ins.selectedTab);
        }
        //прибавка урона к бошкам
        if (Card.bee != null)
        {
            Card.bee.DamageAdd *= Card.DamageAdd;
            Card.bee.SpeedAdd *= Card.SpeedAdd;
            Card.bee.HealthAdd *= Card.HealthAdd;
            Card.bee.TimeToDoAdd *= Card.TimeToDoAdd;
            // Only the first entry of the bee's cost list is scaled.
            Card.bee.CostAdd[0].count *= Card.CostAdd;
            Card.bee.BuildSpeedAdd *= Card.BuildSpeedAdd;
            Card.bee.maxBufferAdd *= Card.maxBufferAdd;
            Card.bee.HealToSecAdd *= Card.HealToSecAdd;
            // Each bee in both lists is told to refresh its stats after the multipliers change.
            foreach (HP i in Waves.Wav.AllBee)
            {
                i.RefreshStatsCard();
            }
            foreach (HP i in Waves.Wav.AllWarBee)
            {
                i.RefreshStatsCard();
            }
        }
        if (Card.Constractions != null)
        {
            foreach (Constraction i in Card.Constractions)
            {
                i.MaxHPAdd *= Card.HealthWarConstrAdd;
                i.ShootingDistanceMaxAdd *= Card.ShootingDistanceMaxAdd;
                i.CooldownTimeAdd *= Card.CooldownTimeAdd;
                i.TimeProdAdd *= Card.TimeProdAdd;
                if (Card.ResourcesProdAdd.Count > 0)
                {
                    // Slot j of each building's production list is scaled by slot j of the card's
                    // list, so the card needs at least as many entries as every listed building
                    // has; an empty card list skips this step.
                    for (int j = 0; j < i.ResourcesProdAdd.Count; j++)
                    {
                        i.ResourcesProdAdd[j].count *= Card.ResourcesProdAdd[j].count;
                    }
                }
            }
            foreach (HP i in Waves.Wav.AllBuild)
            {
                i.RefreshStatsCard();
            }
        }
        if (Card.QueenReserch)
        {
            // Scaling both maximum and current health keeps their ratio: 50 of 100 with a factor
            // of 1.5 becomes 75 of 150.
            Waves.Wav.Queen.MaxHp *= Card.QueenHealthAdd;
            Waves.Wav.Queen.hp *= Card.QueenHealthAdd;
        }
        if (Card.ResearchResearch)
        {
            // ReserchSpeed multiplies research time, so a factor below 1 speeds research up: 0.8
            // turns a 100 s card into 80 s for timers set afterwards.
            foreach (CardsControl i in CardsPull.ins.CcPul)
            {
                i.ReserchSpeed *= Card.ResearchSpeedAdd;
            }
        }
        if (Card.OpenBell)
        {
            OpenResearchButton.ins.OpenBell = true;
            OpenResearchButton.ins.OpenButton();
        }
        if (Card.OpenHornetButton1)
        {
            OpenResearchButton.ins.OpenHornetButton1 = true;
            OpenResearchButton.ins.OpenButton();
        }
        if (Card.OpenHornetButton2)
        {
            OpenResearchButton.ins.OpenHornetButton2 = true;
            OpenResearchButton.ins.OpenButton();
        }
        if (Card.OpenRetreatEnemyButton)
        {
            OpenResearchButton.ins.OpenRetreatEnemyButton = true;
            OpenResearchButton.ins.OpenButton();
        }
        if (Card.CooldownEgg)
        {
            King.ins.cooldownegg *= Card.CooldownEggAdd;
        }
        // Both era openings advance the laboratory with NextLab; level 3 also sets the new epoch
        // on Main and repaints the cells.
        if (Card.OpenLvl2)
        {
            OpenResearchButton.ins.OpenLVL2ResearchButtons = true;
            OpenResearchButton.ins.OpenButton();
            TabGroup.Ins.OnTabSelected(TabGroup.Ins.selectedTab);
            LabProdaction.Ins.NextLab();

        }
        if (Card.OpenLvl3)
        {
            OpenResearchButton.ins.OpenLVL3ResearchButtons = true;
            OpenResearchButton.ins.OpenButton();
            TabGroup.Ins.OnTabSelected(TabGroup.Ins.selectedTab);
            LabProdaction.Ins.NextLab();
            Main.Ins.NewEpoch = true;
            PaintSots.Ins.Lvl3Sota();
            PaintSots.Ins.PaintOldSots();

        }
        if (Card.OpenTheEnd)
        {
            OpenResearchButton.ins.OpenTheEndResearchButtons = true;
            OpenResearchButton.ins.OpenButton();
        }
		// With the effects applied, this card's slots are stopped and the laboratory is set to
		// wait for the next research to be started.
		for (int i = 0; i < Card.ReqRes.Count; i++)
		{
			LabProdaction.Ins.StorageIn[i].Stop = true;
		}

		LabProdaction.Ins.ResTaskanie = false;
		LabProdaction.Ins.WaitForResearch = true;
		LabProdaction.Ins.WarningVFX.SetActive(true);		

		// The achievement is only sent when the Steam API is initialized, requesting stats,
		// setting the achievement and storing stats in that order.
		if (SteamManager.Initialized) {
			SteamUserStats.RequestCurrentStats();
			SteamUserStats.SetAchievement("PhDAchHeader");
			SteamUserStats.StoreStats();
		}
    }

    /// <summary>
    /// Starts collecting for this card. Each required slot i is set to the card's resource, and its
    /// stock and filled flag are cleared only when the type changes, so a slot already holding the
    /// right resource keeps its progress. Slots beyond ReqRes.Count are left as they are. The
    /// method then locks the other cards through CardsPull and shows the collecting panel.
    /// </summary>
    public void ActivateResearch()
    {
        if (LabProdaction.Ins == null)
        {
            return;
        }
        for (int i = 0; i < Card.ReqRes.Count; i++)
        {
            if (LabProdaction.Ins.StorageIn[i].type != Card.ReqRes[i])
            {
                LabProdaction.Ins.StorageIn[i].type = Card.ReqRes[i];
                LabProdaction.Ins.StorageIn[i].current = 0;
                LabProdaction.Ins.StorageIn[i].filled = false;
            }

            LabProdaction.Ins.StorageIn[i].SetColorOfRes();
            LabProdaction.Ins.StorageIn[i].Stop = false;
        }

        LabProdaction.Ins.ResTaskanie = true;
        LabProdaction.Ins.WaitForResearch = false;
        LabProdaction.Ins.WarningVFX.SetActive(false);
        Card.Stage = ResearchesCards.CardStage.CollectingResources;
        CardsPull.ins.StartReserches(this);
        RefreshStage();
    }

    /// <summary>
    /// Shows the panel for the card's current stage and sets the timer that stage needs; it is
    /// called after each stage change and recurses once for NewEra cards, ending in the Researched
    /// branch, which does not recurse.
    /// </summary>
    public void RefreshStage()
    {
        if (Card.Stage == ResearchesCards.CardStage.hidden)
        {
            TimerResearch = Card.TimeResearch * ReserchSpeed;
            this.gameObject.SetActive(false);
            NotReady.SetActive(false);
            ReadyRes.SetActive(false);
            Research.SetActive(false);
            Researched.SetActive(false);
        }
        if (Card.Stage == ResearchesCards.CardStage.Next)
        {
            TimerResearch = Card.TimeResearch * ReserchSpeed;
            NotReady.SetActive(true);
            ReadyRes.SetActive(false);
            Research.SetActive(false);
            Researched.SetActive(false);
        }
        if (Card.Stage == ResearchesCards.CardStage.ReadyRes)
        {
            TimerResearch = Card.TimeResearch * ReserchSpeed;
            NotReady.SetActive(false);
            ReadyRes.SetActive(true);
            Research.SetActive(false);
            Researched.SetActive(false);
        }
        if (Card.Stage == ResearchesCards.CardStage.CollectingResources)
        {
            // A NewEra card finishes here: it unlocks the other cards, becomes Researched and
            // applies its effects through NewEraGo, with no collection or timer.
            if (NewEra)
            {
                CardsPull.ins.EndReserches(this);
                Card.Stage = ResearchesCards.CardStage.Researched;
                RefreshStage();
                NewEraGo();
                return;
            }
            // Collection starts with an empty progress bar and the full time ready, e.g.
            // TimeResearch 60 with ReserchSpeed 0.5 gives 30 s.
            PanelTimer.fillAmount = 0;
            TimerResearch = Card.TimeResearch * ReserchSpeed;
            NotReady.SetActive(false);
            ReadyRes.SetActive(false);
            Research.SetActive(true);
            Researched.SetActive(false);
            foreach (Image i in ResIcon2) { i.gameObject.SetActive(true); }
            TextTimer.gameObject.SetActive(false);
        }
        if (Card.Stage == ResearchesCards.CardStage.Research)
        {
            // RemainingTime already counts the sped-up time, so it is set against the whole sped-up
            // time, as Researches does.
            PanelTimer.fillAmount = 1 - Card.RemainingTime / (Card.TimeResearch * ReserchSpeed);
            TimerResearch = Card.RemainingTime;
            NotReady.SetActive(false);
            ReadyRes.SetActive(false);
            Research.SetActive(true);
            Researched.SetActive(false);
            foreach (Image i in ResIcon2) { i.gameObject.SetActive(false); }
            TextTimer.gameObject.SetActive(true);
        }
        if (Card.Stage == ResearchesCards.CardStage.Researched)
        {
            NotReady.SetActive(false);
            ReadyRes.SetActive(false);
            Research.SetActive(false);
            Researched.SetActive(true);
        }
        this.gameObject.SetActive(true);
    }
    /// <summary>
    /// Factor on this card's research time, starting at 1; cards with ResearchResearch multiply it
    /// on every card in CardsPull.
    /// </summary>
    public float ReserchSpeed = 1;
    /// <summary>
    /// Colours each requirement's check mark by whether slot i is filled, then starts the research
    /// once no slot is both unfilled and running. Stopped slots count as done, so stopped slots
    /// beyond this card's requirements, which ActivateResearch leaves alone, do not block the
    /// start.
    /// </summary>
    public void SearchResource()
    {
        for (int i = 0; i < Card.ReqRes.Count; i++)
        {
            if (SearchResourceType(i))
            {
                CheckRes[i].color = ColorReady;
            }
            else
            {
                CheckRes[i].color = ColorNotReady;
            }
        }
        bool allFilled = true;
        foreach (var resourceChek in LabProdaction.Ins.StorageIn)
        {
            if (!resourceChek.filled && !resourceChek.Stop)
            {
                allFilled = false;
            }
        }
        if (allFilled)
        {
            Debug.Log("StartStart");
            Card.Stage = ResearchesCards.CardStage.Research;
            // The laboratory found in the scene gets the same sped-up duration that the card's own
            // timer counts down.
            labaratory = FindObjectOfType<LabProdaction>();
            if (labaratory)
            {
                labaratory.Started = true;
                labaratory.TimeProd = Card.TimeResearch * ReserchSpeed;
            }
            // Hides the second icon row and shows the countdown text, as RefreshStage does for the
            // Research stage.
            foreach (Image i in ResIcon2) { i.gameObject.SetActive(false); }
            TextTimer.gameObject.SetActive(true);
        }
        
    }
    public bool SearchResourceType(int i)
    {
        return (LabProdaction.Ins.StorageIn[i].filled);
    }
    /// <summary>
    /// Counts TimerResearch down by frame time and copies it into Card.RemainingTime so
    /// RefreshStage can resume it; the bar fills as 1 minus remaining over total, e.g. 12 s left of
    /// 30 gives 0.6.
    /// </summary>
    public void Researches()
    {
        if (TimerResearch > 0)
        {
            TimerResearch -= Time.deltaTime;
            Card.RemainingTime = TimerResearch;
            TextTimer.text = ((int)TimerResearch).ToString();
            PanelTimer.fillAmount = 1 - (TimerResearch / (Card.TimeResearch * ReserchSpeed));
        }
        else
        {
            // On expiry the order is: mark Researched, unlock the other cards, refresh this card,
            // promote the following cards, apply effects, then empty and stop this card's slots;
            // setting the stage first makes RefreshStage show the finished panel.
            Card.Stage = ResearchesCards.CardStage.Researched;
            CardsPull.ins.EndReserches(this);
            RefreshStage();
            OpenNextCards();
            CardOpenResearch();
            for (int i = 0; i < Card.ReqRes.Count; i++)
            {
                // Each slot's stock goes back to 0 here, which StopResearch does not do.
                LabProdaction.Ins.StorageIn[i].current = 0;
                LabProdaction.Ins.StorageIn[i].Stop = true;
            }

            LabProdaction.Ins.ResTaskanie = false;
            LabProdaction.Ins.WaitForResearch = true;
            LabProdaction.Ins.WarningVFX.SetActive(true);
        }
    }
    /// <summary>
    /// Cancels the card back to ReadyRes and unlocks the others; slot contents are kept, so a later
    /// ActivateResearch on the same card finds the types unchanged and keeps the collected amounts.
    /// </summary>
    public void StopResearch()
    {
        CardsPull.ins.EndReserches(this);
        Card.Stage = ResearchesCards.CardStage.ReadyRes;
        RefreshStage();
        for (int i = 0; i < Card.ReqRes.Count; i++)
        {
            LabProdaction.Ins.StorageIn[i].Stop = true;
        }

        LabProdaction.Ins.ResTaskanie = false;
        LabProdaction.Ins.WaitForResearch = true;
        LabProdaction.Ins.WarningVFX.SetActive(true);
    }
    /// <summary>
    /// Opens two levels ahead: each direct next card still in Next becomes ReadyRes, and each of
    /// their next cards still hidden becomes Next and is switched on. Cards further along are left
    /// as they are.
    /// </summary>
    public void OpenNextCards()
    {
        if (NextCards != null)
        {
            foreach (GameObject i in NextCards)
            {
                CardsControl cc = i.GetComponent<CardsControl>();
                if(i.GetComponent<CardsControl>().Card.Stage == ResearchesCards.CardStage.Next)
                {
                    cc.Card.Stage = ResearchesCards.CardStage.ReadyRes;
                    cc.RefreshStage();
                }
                foreach (GameObject j in cc.NextCards)
                {
                    CardsControl cc2 = j.GetComponent<CardsControl>();
                    if (cc2.Card.Stage == ResearchesCards.CardStage.hidden)
                    {
                        cc2.Card.Stage = ResearchesCards.CardStage.Next;
                        cc2.RefreshStage();
                        j.gameObject.SetActive(true);
                    }
                }
            }
        }
    }
    /// <summary>
    /// NewEra cards reach their effects here instead of through the research timer.
    /// </summary>
    public void NewEraGo()
    {
        CardOpenResearch();
    }
}
