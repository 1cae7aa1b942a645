// The research part of SampleScene (issue 6: J13 research, J14 endings): the laboratories'
// parts (Laboratory, Laboratory2, Laboratory3: LabProdaction with three input storages, its warning
// effect and its light pack), the research cards' data (ResearchesCards) with their effects, the
// cards' UI (CardsControl) on the research menu's level pages, registered in CardsPull and
// Main.Researches, and the research menu's buttons that research opens (OpenResearchButton).
// Scene.cs holds the research menu itself (ResearchesMenuOpenClosed, its level and ending pages, the
// ending videos) and the end panel.
//
// The card tree: three branches of six cards each (three on level 1, two on level 2, one on level
// 3) and a new-era card (NewEra: no resources, done at once) that ends each level. The last card of
// a branch on a level opens the new-era card; Level2 and Level3 replace the lab by its next level,
// TheEnd opens the endings' page. An ending opens when all six cards of its branch are researched.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Stage = ResearchesCards.CardStage;
using Branch = ResearchesCards.Branch;

public static partial class Scene
{
    /// <summary>Seconds a card of each lab level researches, and what each lab's input storages
    /// hold (a card needs each of its resources up to that amount).</summary>
    static readonly float[] ResearchTime = { 0, 10, 15, 20 };
    static readonly float[] LabCapacity = { 0, 20, 30, 40 };
    static readonly string[] Labs = { "", "Laboratory", "Laboratory2", "Laboratory3" };

    /// <summary>The cards (assets, kept over scene loads), in menu order, with their level and the
    /// cards they open (CardsControl.NextCards).</summary>
    static readonly List<ResearchesCards> researchCards = new List<ResearchesCards>();
    static readonly Dictionary<ResearchesCards, (int level, bool newEra, string[] next)> cardPlan = new Dictionary<ResearchesCards, (int, bool, string[])>();
    static Constraction cardsMadeFor;

    // =============================================================================================
    // The laboratories (the hive part's hook, inside Engine.Assets())
    // =============================================================================================

    static partial void ResearchParts()
    {
        for (int level = 1; level <= 3; level++)
        {
            var capacity = LabCapacity[level];
            FinalParts[Labs[level]] = (g, c) => LabParts(g, c, capacity);
        }
    }

    /// <summary>A lab: an input storage on each cell of its footprint (CardsControl points them at a
    /// card's resources), its warning effect (shown while it waits for a research) and the six
    /// lights that run while it researches (LightingLab3).</summary>
    static void LabParts(GameObject g, Constraction c, float capacity)
    {
        var lab = g.GetComponent<LabProdaction>();
        var spots = new List<Vector3> { Vector3.zero };
        foreach (Transform t in g.transform) if (t.name == "Part") spots.Add(t.localPosition);
        foreach (var spot in spots)
        {
            var s = Child("StorageIn", g.transform, spot).AddComponent<SotaStorage>();
            Mesh(s.gameObject, "LabStore");
            s.Base = c;
            s.type = Main.StoreType.Vosk;
            s.get = true;
            s.NoAddReal = true;
            s.RealMax = capacity;
            StoreMarkers(s);
            lab.StorageIn.Add(s);
        }
        Particles("Particles", lab.WarningVFX.transform, true);
        var pack = Child("LightPack", g.transform, new Vector3(0, 2, 0));
        lab.lgh = pack.AddComponent<LightingLab3>();
        lab.lgh.LightPack = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            var light = Child("Light", pack.transform, new Vector3(0, 0.3f * i, 0), false);
            light.AddComponent<Light>().type = LightType.Point;
            lab.lgh.LightPack[i] = light;
        }
    }

    // =============================================================================================
    // The cards' data
    // =============================================================================================

    static readonly Main.StoreType[] NoRes = new Main.StoreType[0];
    static Main.StoreType[] Req(params Main.StoreType[] r) => r;

    /// <summary>A research card (ResearchesCards): its texts are the Local.csv keys name+"Header"
    /// and name+"Content".</summary>
    static ResearchesCards ResearchCard(string name, int level, Branch branch, Stage start, Main.StoreType[] req, string[] next, Action<ResearchesCards> effect, bool newEra = false)
    {
        var card = ScriptableObject.CreateInstance<ResearchesCards>();
        card.name = name;
        ((UnityEngine.Object)card).name = name;
        card.branch = branch;
        card.Icon = BlankSprite(name);
        card.IconWhite = BlankSprite(name + "White");
        card.Header = name + "Header";
        card.Content = name + "Content";
        card.StartStage = card.Stage = start;
        card.TimeResearch = newEra ? 0 : ResearchTime[level];
        card.ReqRes = new List<Main.StoreType>(req);
        effect?.Invoke(card);
        researchCards.Add(card);
        cardPlan[card] = (level, newEra, next);
        return card;
    }

    /// <summary>Every card and its effect; made once per asset build (after the buildings' data).</summary>
    static void BuildResearchCards()
    {
        if (cardsMadeFor == constractions["Laboratory"]) return;
        cardsMadeFor = constractions["Laboratory"];
        researchCards.Clear();
        cardPlan.Clear();
        Constraction C(string n) => constractions[n];
        Constraction[] Cs(params string[] n) => n.Select(C).ToArray();
        string[] Next(params string[] n) => n;
        const Branch War = Branch.Military, Bees = Branch.Bee, Build = Branch.Construction;

        // Level 1 (Laboratory).
        ResearchCard("BallistaUpgrade", 1, War, Stage.ReadyRes, Req(Vosk, Pilca), Next("GunsOpen"), c =>
        {
            c.Constractions = Cs("Ballista");
            c.ShootingDistanceMaxAdd = 1.25f;
            c.CooldownTimeAdd = 0.8f;
            c.HealthWarConstrAdd = 1.25f;
        });
        ResearchCard("GunsOpen", 1, War, Stage.Next, Req(Vosk, Med), Next("BellOpen"), c => c.constractionsOpen = Cs("Machine gun", "Radar"));
        ResearchCard("BellOpen", 1, War, Stage.hidden, Req(Med, Pilca), Next("Level2"), c => c.OpenBell = true);
        ResearchCard("WorkerBees", 1, Bees, Stage.ReadyRes, Req(Med), Next("SchoolOpen"), c =>
        {
            c.bee = bes["IdleBee"];
            c.SpeedAdd = 1.25f;
            c.HealthAdd = 1.5f;
            c.maxBufferAdd = 1.5f;
            c.TimeToDoAdd = 0.8f;
            c.CostAdd = 0.8f;
        });
        ResearchCard("SchoolOpen", 1, Bees, Stage.Next, Req(Vosk, Med), Next("QueenUpgrade"), c =>
        {
            c.constractionOpen = C("School");
            c.bee = bes["BuilderBee"];
            c.BuildSpeedAdd = 1.5f;
        });
        ResearchCard("QueenUpgrade", 1, Bees, Stage.hidden, Req(Vosk, Med, Pilca), Next("Level2"), c =>
        {
            c.QueenReserch = true;
            c.QueenHealthAdd = 1.5f;
            c.CooldownEgg = true;
            c.CooldownEggAdd = 0.8f;
        });
        ResearchCard("RagweedOpen", 1, Build, Stage.ReadyRes, Req(Vosk, Pilca), Next("FactoryUpgrade"), c => c.constractionOpen = C("RagweedFactory"));
        ResearchCard("FactoryUpgrade", 1, Build, Stage.Next, Req(Vosk, Med), Next("ResearchSpeed"), c =>
        {
            c.Constractions = Cs("WaxFactory", "HoneyFactory");
            c.TimeProdAdd = 0.8f;
            c.ResourcesProdAdd = Cost((Pilca, 0.8f));
            c.HealthWarConstrAdd = 1.25f;
        });
        ResearchCard("ResearchSpeed", 1, Build, Stage.hidden, Req(Med, Pilca), Next("Level2"), c =>
        {
            c.ResearchResearch = true;
            c.ResearchSpeedAdd = 0.8f;
        });
        ResearchCard("Level2", 1, Branch.NextLvl, Stage.hidden, NoRes, Next(), c => c.OpenLvl2 = true, true);

        // Level 2 (Laboratory2).
        ResearchCard("HornetCall", 2, War, Stage.ReadyRes, Req(Vosk, Ambrosia), Next("RetreatOpen"), c => c.OpenHornetButton1 = true);
        ResearchCard("RetreatOpen", 2, War, Stage.Next, Req(Med, Ambrosia), Next("Level3"), c =>
        {
            c.OpenRetreatEnemyButton = true;
            c.constractionsOpen = Cs("Minigun", "Sting");
        });
        ResearchCard("HospitalOpen", 2, Bees, Stage.ReadyRes, Req(Med, Ambrosia), Next("WarBees"), c => c.constractionOpen = C("Hospital"));
        ResearchCard("WarBees", 2, Bees, Stage.Next, Req(Vosk, Med, Ambrosia), Next("Level3"), c =>
        {
            c.constractionOpen = C("Camp");
            if (bes.TryGetValue("WarBee2", out var warBee)) c.bee = warBee;
            c.DamageAdd = 1.5f;
            c.HealthAdd = 1.5f;
        });
        ResearchCard("AmbrosiaOpen", 2, Build, Stage.ReadyRes, Req(Vosk, Ambrosia), Next("StrongCells"), c => c.constractionsOpen = Cs("AmbrosiaStorage2", "HQWaxFactory"));
        ResearchCard("StrongCells", 2, Build, Stage.Next, Req(Vosk, Med, Ambrosia), Next("Level3"), c =>
        {
            c.Constractions = Cs("Sota", "VoskStorage", "MedStorage", "PilcaStorage");
            c.HealthWarConstrAdd = 1.5f;
        });
        ResearchCard("Level3", 2, Branch.NextLvl, Stage.hidden, NoRes, Next(), c => c.OpenLvl3 = true, true);

        // Level 3 (Laboratory3).
        ResearchCard("HornetCall2", 3, War, Stage.ReadyRes, Req(Vosk, Ambrosia, Ucrep), Next("TheEnd"), c =>
        {
            c.OpenHornetButton2 = true;
            c.constractionsOpen = Cs("Werfer", "S1");
        });
        ResearchCard("BunkerOpen", 3, Bees, Stage.ReadyRes, Req(Med, Ambrosia, Ucrep), Next("TheEnd"), c =>
        {
            c.constractionOpen = C("Bunker");
            if (bes.TryGetValue("WarBee3", out var warBee)) c.bee = warBee;
            c.HealthAdd = 1.5f;
        });
        ResearchCard("DecorOpen", 3, Build, Stage.ReadyRes, Req(Vosk, Ucrep), Next("TheEnd"), c => c.constractionsOpen = Cs("UcrepStorage2", "BigFountain", "Park"));
        ResearchCard("TheEnd", 3, Branch.NextLvl, Stage.Next, NoRes, Next(), c => c.OpenTheEnd = true, true);
    }

    // =============================================================================================
    // Scene: the cards on the research menu's pages, CardsPull, the buttons research opens
    // =============================================================================================

    static void BuildResearch()
    {
        BuildResearchCards();
        var menuT = canvas.Find("ResearchesMenu");
        var research = menuT.GetComponent<ResearchesMenuOpenClosed>();
        var pages = new[] { null, research.Lvl1ResearchPanel, research.Lvl2ResearchPanel, research.Lvl3ResearchPanel };

        var ui = new Dictionary<string, CardsControl>();
        foreach (var card in researchCards)
        {
            var plan = cardPlan[card];
            ui[card.name] = CardUI(card, pages[plan.level], plan.newEra);
        }
        foreach (var card in researchCards) ui[card.name].NextCards = cardPlan[card].next.Select(n => ui[n].gameObject).ToArray();

        var pull = roots.Find(r => r.name == "CardsPull").GetComponent<CardsPull>();
        pull.CcPul = ui.Values.ToList();
        pull.Lab1 = constractions["Laboratory"];
        pull.Lab2 = constractions["Laboratory2"];
        pull.Lab3 = constractions["Laboratory3"];
        main.Researches = new List<ResearchesCards>(researchCards);

        // An ending opens once every card of its branch is researched.
        research.MaxCountResearchMilitary = researchCards.Count(c => c.branch == Branch.Military);
        research.MaxCountResearchBee = researchCards.Count(c => c.branch == Branch.Bee);
        research.MaxCountResearchConstraction = researchCards.Count(c => c.branch == Branch.Construction);

        // The level pages' buttons and the endings' button show once research opens them.
        var open = hud.Find("Abilities").GetComponent<OpenResearchButton>();
        open.LVL2ResearchButtons = new[] { menuT.Find("OpenLvl2").gameObject };
        open.LVL3ResearchButtons = new[] { menuT.Find("OpenLvl3").gameObject };
        open.TheEndResearchButtons = new[] { menuT.Find("OpenTheEnd").gameObject };
    }

    /// <summary>A card (CardsControl) named after its data: its header, tooltip and icons, and one
    /// page per stage: NotReady (Next), ReadyRes (its resources and the start button), Research (the
    /// resources being brought with their checks, then the countdown, and the stop button) and
    /// Researched. Six resource icons each, as CardsControl.Load trims them to the card's needs.</summary>
    static CardsControl CardUI(ResearchesCards card, Transform page, bool newEra)
    {
        var img = Panel(card.name, page);
        var cc = img.gameObject.AddComponent<CardsControl>();
        cc.Card = card;
        cc.NewEra = newEra;
        cc.Content.Add(img.gameObject.AddComponent<ToolTipTrigger>());
        cc.Header.Add(Localised("Header", img.transform, card.Header.key));
        cc.CardImage.Add(Panel("CardImage", img.transform));
        cc.CardImageWhite.Add(Panel("CardImageWhite", img.transform));

        var notReady = Panel("NotReady", img.transform, false);
        Localised("Text", notReady.transform, "ResearchNotReady");
        cc.NotReady = notReady.gameObject;

        var ready = Panel("ReadyRes", img.transform, false);
        for (int i = 0; i < 6; i++) cc.ResIcon1.Add(Panel("ResIcon1", ready.transform));
        cc.StartResButton = Btn("StartResButton", ready.transform, cc, "ActivateResearch");
        cc.ReadyRes = ready.gameObject;

        var running = Panel("Research", img.transform, false);
        for (int i = 0; i < 6; i++)
        {
            var icon = Panel("ResIcon2", running.transform);
            cc.ResIcon2.Add(icon);
            cc.CheckRes.Add(Panel("CheckRes", icon.transform));
        }
        cc.PanelTimer = Panel("PanelTimer", running.transform);
        cc.PanelTimer.fillAmount = 0;
        cc.TextTimer = Label("TextTimer", running.transform, "", false);
        Btn("StopResearch", running.transform, cc, "StopResearch");
        cc.Research = running.gameObject;

        var done = Panel("Researched", img.transform, false);
        Localised("Text", done.transform, "ResearchDone");
        cc.Researched = done.gameObject;

        cc.MedColor = new Color(1f, 0.55f, 0f);
        cc.VoskColor = new Color(0.45f, 0.3f, 0.15f);
        cc.AmbrosiaColor = new Color(0.2f, 0.8f, 0.2f);
        cc.PilcaColor = new Color(1f, 0.9f, 0.1f);
        cc.NectarColor = new Color(0.2f, 0.4f, 1f);
        cc.UkrepColor = new Color(0.1f, 0.1f, 0.1f);
        cc.ColorReady = Color.green;
        cc.ColorNotReady = Color.red;
        return cc;
    }
}
