/*
 * Runs a resource storage cell that holds an amount, current, against a capacity, takes in bees'
 * loads through Get, hands loads out through Give, and animates a fill marker. Every frame, Update
 * calls Check to recompute the capacity, the fill flags and the blocking flags ba and end. About
 * every 0.3 seconds it calls Fresh, which prunes the worker lists, releases bees that can no
 * longer be served and sets GetAllow and GiveAllow. Bees join through AddGetWorker or
 * AddGiveWorker, which also run Fresh. Stop is toggled from the button that Choosed builds, and it
 * shuts both directions off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SotaStorage : Sota
{
    [Space(50)]
    public Main.StoreType type;
    [Space(10)]
    public bool get;
    public bool give;
    public bool BuildingStore;
    public bool Lab;
    [Space(20)]
    public List<Bee> WorkersGet;
    public List<Bee> WorkersGive;
    [Space(10)]
    public bool GetAllow;
    public bool GiveAllow;
    [Space(20)]
    public bool filled;
    public bool empty;
    /// <summary>
    /// ba is true when the master's output storage is full or Stop is on. end is true when a get
    /// storage is full or a give storage is empty. Either one makes Fresh release every delivering
    /// bee.
    /// </summary>
    public bool ba;
    public bool end;
    [Space(30)]
    public float current;
    [HideInInspector]
    public float Arr;
    public float RealMax;
    public bool Momentum;
    [Space(30)]
    [HideInInspector][Range(0,100)]
    public float percent;
    [HideInInspector]
    public float FillPercent;
    [HideInInspector]
    float timerFresh;
    [Space(50)]
    public float one;
    public float MinusOne;
    /// <summary>
    /// Units per second that FilledGoing moves toward Filled, unless Momentum snaps it there.
    /// </summary>
    public float Speed=0.3f;
    public Transform Filled;
    public Transform FilledGoing;
    public Transform Floor;
    public Transform GoingPlace;
    public GameObject Voronka;
    public Material IronMaterial;
    public GameObject DropPlace;
    public GameObject Floor1;
    public GameObject Going1;
    public override void Start()
    {
        filled = false;
        Store = this;
        current = Mathf.Round(current);
        Main.Ins.Storages.Add(this);
        if (DropPlace == null)
        {
            // Without a configured drop point, a child object is made 0.6 above the storage's
            // origin.
            DropPlace = new GameObject();
            DropPlace.name = "new DropPlace";
            DropPlace.transform.parent = transform;
            DropPlace.transform.localPosition = new Vector3(0, 0.6f, 0);
        }
        base.Start();
        // The stop effect is shown here only on a storage with no master, or one that is its own
        // master.
        if(Master==null || Master == this)
        {
            stopVfx.gameObject.SetActive(Stop);
        }
        if(Master!=null)
        {
            if(Master.Building!=null)
            {
                BuildingStore = true;
            }
            if(Master.labProdaction!=null)
            {
                Lab = true;
            }
        }
        // Voronka is shown only on a storage that has a master and is not a building store.
        if(Voronka !=null)
        {
            if(Master!=null && !BuildingStore)
            {
                Voronka.SetActive(true);
            }
            else
            Voronka.SetActive(false);
        }
        SetColorOfRes();
        // A zero RealMax falls back to Base.maxBufferAdd.
        if (RealMax==0)
        {
            RealMax = Base.maxBufferAdd;
        }
        Fresh();
    }
    /// <summary>
    /// Replaces the resource visuals under GoingPlace and Floor with the prefab registered for type
    /// in Main.Ins.StoreTypes. It destroys the old copies first, so repeated calls don't stack
    /// them; if several entries match, the last one stays.
    /// </summary>
    public void SetColorOfRes()
    {
        // && binds tighter than ||, so this runs for any storage without a master. With a master,
        // it runs only when type is not Egg and the master's Base is not named Sota or SotaLVL3.
        if(type!=Main.StoreType.Egg && Master!=null && Master.Base.name!="Sota" && Master.Base.name != "SotaLVL3" || Master==null)
        {
            foreach(Res1 r in Main.Ins.StoreTypes)
            {
                if(r.type==type)
                {
                    if (Going1)
                        Destroy(Going1);
                    if (Floor1)
                        Destroy(Floor1);
                    Going1 = Instantiate(r.Pref, GoingPlace);
                    Floor1 = Instantiate(r.Pref, Floor);
                    // Storages whose Base has one of these names shrink the moving copy to 95%
                    // scale.
                    if (Base.name == "AmbrosiaStorage2" || Base.name == "MedStorage2"
                        || Base.name == "NectarStorage2" || Base.name == "PilcaStorage2" ||
                        Base.name == "UcrepStorage2" || Base.name== "VoskStorage2")
                    {
                        Going1.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
                    }
                }
            }

        }
    }
    private void Update()
    {
        Check();
        timerFresh += Time.deltaTime;
        if (timerFresh >= 0.3f)
        {
            timerFresh = 0;
            Fresh();
        }
    }
    void Check()
    {
        Arr = Base.maxBufferAdd;
        if (RealMax != 0)
        {
            Arr = RealMax;
        }
        // Worked example: Arr 50 and current 20 give percent 40.
        percent = current / Arr * 100;
        // Reads the animated marker's height back as a percentage, which equals its y divided by
        // one.
        FillPercent = FilledGoing.localPosition.y / (one * 100) * 100;
        Filled.transform.localPosition = new Vector3(Filled.transform.localPosition.x, percent * one - MinusOne, Filled.transform.localPosition.z);
        current = Mathf.Clamp(current, 0, Arr);

        if (!Momentum)
            FilledGoing.position = Vector3.MoveTowards(FilledGoing.position, Filled.position, Speed * Time.deltaTime);
        else
        {
            FilledGoing.position = Filled.position;
        }



        if (current >= Arr)
        {
            filled = true;
            empty = false;
        }
        else if (current > 0)
        {
            filled = false;
            empty = false;
        }
        else if (current == 0)
        {
            filled = false;
            empty = true;
        }
        if((Master!=null && Master.StorageOut!=null && Master.StorageOut.filled) || Stop)
        {
            ba = true;
        }
        else
        {
            ba = false;
        }
        // Blocks delivery into a full get storage and withdrawal from an empty give storage.
        if(get && filled || give && empty)
        {
            end = true;
            return;
        }
        end = false;
    }
    public void AddGetWorker(Bee b)
    {
        WorkersGet.Add(b);
        Fresh();
    }
    public void AddGiveWorker(Bee b)
    {
        WorkersGive.Add(b);
        Fresh();
    }
    /// <summary>
    /// Adds an info button only for a storage with no master or that is its own master, then always
    /// a stop button. Both go into TabGroup.Ins.Buttons.
    /// </summary>
    public override void Choosed()
    {
        base.Choosed();
        GameObject stopButt;
        if (Master==null || Master==this)
        {
            GameObject butt = Instantiate(TabGroup.Ins.ButtonPref, TabGroup.Ins.BuildPan.transform);
            butt.transform.GetChild(0).GetComponent<Image>().sprite = Main.Ins.InfoIcon;
            butt.transform.GetChild(1).gameObject.SetActive(false);
            Button but1 = butt.transform.GetComponent<Button>();
            ToolTipTrigger tip1 = butt.GetComponent<ToolTipTrigger>();
            tip1.Header = new LocalisedString("InfoResHeader");
            tip1.Content = new LocalisedString("InfoResContent");
            but1.onClick.AddListener(delegate { Main.Ins.InfoAboutStorages(); });
            TabGroup.Ins.Buttons.Add(butt);
        }
        stopButt = Instantiate(TabGroup.Ins.ButtonPref, TabGroup.Ins.BuildPan.transform);
        stopButt.transform.GetChild(0).GetComponent<Image>().sprite = Main.Ins.StopIcon;
        stopButt.transform.GetChild(1).gameObject.SetActive(false);
        bool Status = !Stop;
        Button but = stopButt.transform.GetComponent<Button>();
        ToolTipTrigger tip = stopButt.GetComponent<ToolTipTrigger>();
        tip.Header = new LocalisedString("StopHeader");
        tip.Content = new LocalisedString("StopContent");
        if (Stop)
        {
            ColorBlock cb = but.colors;
            cb.normalColor = Color.white;
            but.colors = cb;

        }
        else
        {
            Color a = Color.white;
            a.a = 0;
            ColorBlock cb = but.colors;
            cb.normalColor = a;
            but.colors = cb;

        }
        // Status is captured when the button is made, but change is true, so Stoping toggles Stop
        // and ignores it.
        but.onClick.AddListener(delegate { Stoping(Status, true, but); });
        TabGroup.Ins.Buttons.Add(stopButt);
    }
    /// <summary>
    /// Sets Stop, toggling it when change is true or copying stop otherwise. The button turns opaque
    /// white while stopped and transparent while running; B may be null.
    /// </summary>
    public virtual void Stoping(bool stop, bool change, Button B)
    {
        if (change)
        {
            Stop = !Stop;
        }
        else
        {
            Stop = stop;
        }
        if (B != null)
        {
            if (Stop)
            {
                ColorBlock cb = B.colors;
                cb.normalColor = Color.white;
                B.colors = cb;

            }
            else
            {
                Color a = Color.white;
                a.a = 0;
                ColorBlock cb = B.colors;
                cb.normalColor = a;
                B.colors = cb;

            }
        }

        stopVfx.gameObject.SetActive(Stop);

    }
    public override void Enter()
    {
        base.Enter();
    }
    public override void Exit()
    {
        base.Exit();
    }
    /// <summary>
    /// Uses two passes because removing from a List inside its own foreach throws. A bee stays only
    /// while this storage is its Target or its task.
    /// </summary>
    void ChechLists()
    {
        List<Bee> Leaving = new List<Bee>();
        foreach (Bee b in WorkersGet)
        {
            if (b == null || b.Target != this && b.GetTask() != this)
            {
                Leaving.Add(b);
            }
        }
        foreach (Bee b in Leaving)
        {
            WorkersGet.Remove(b);
        }
        Leaving = new List<Bee>();
        foreach (Bee b in WorkersGive)
        {
            if (b == null || b.Target != this && b.GetTask() != this)
            {
                Leaving.Add(b);
            }
        }
        foreach (Bee b in Leaving)
        {
            WorkersGive.Remove(b);
        }
    }
    /// <summary>
    /// Relies on Check having set Arr, ba, end, filled and empty.
    /// </summary>
    public void Fresh()
    {
        ChechLists();
        float buffer = 0;
        float need = 0;
        float WorkerBuffer = 0;
        // Free space. For example, Arr 100 and current 69.6 give 100 - 70 = 30.
        float freeSpace = Arr - Mathf.Round(current);
        List<Bee> Leaving = new List<Bee>();
        foreach (Bee b in WorkersGet)
        {
            // A bee still carrying nothing is counted at its full capacity as expected delivery.
            if (b.buffer != 0)
            {
                WorkerBuffer += b.buffer;
            }
            else
            {
                WorkerBuffer += b.Base.maxBufferAdd;
            }
            need += b.Base.maxBufferAdd;
            buffer += b.buffer;
            if (ba || end)
            {
                Leaving.Add(b);
            }
        }
        // When ba or end is set, every delivering bee is listed and released: the task or target
        // pointing here is cleared and the bee leaves WorkersGet.
        if (Leaving.Count != 0)
        {
            GetAllow = false;
            foreach (Bee b in Leaving)
            {
                if (b.GetTask() == this)
                {
                    b.SetTask(null);
                    b.Target = null;
                }
                else if (b.Target == this)
                {
                    b.Target = null;
                }
                WorkersGet.Remove(b);
            }
        }
        else
        {
            if (!give && !filled && !ba && !end)
            {
                // With 30 free, two empty bees of capacity 10 expect 20 < 30, so more are allowed.
                // A third brings it to 30 and GetAllow goes false. With no workers, it is allowed.
                if (WorkerBuffer < freeSpace || need == 0)
                {
                    GetAllow = true;
                }
                else
                {
                    GetAllow = false;
                }
            }
            else
            {

                GetAllow = false;
            }
        }
        Leaving = new List<Bee>();
        need = 0;
        foreach (Bee b in WorkersGive)
        {
            need += b.Base.maxBufferAdd;
            // need is cumulative. With current 25 and three bees of capacity 10, the third (need
            // 30) is released. Stop releases all of them.
            if (need > current || Stop)
            {
                Leaving.Add(b);
            }
        }

        if (Leaving.Count != 0)
        {
            GiveAllow = false;
            foreach (Bee b in Leaving)
            {

                // A lone taker is kept to take whatever is left, unless ba is set.
                if (WorkersGive.Count != 1 || ba)
                {
                    if (b.GetTask() == this)
                    {
                        b.SetTask(null);
                        b.Target = null;
                    }
                    else if (b.Target == this)
                    {
                        b.Target = null;
                    }
                    WorkersGive.Remove(b);
                }
            }
        }
        else
        {
            // Here need is the total capacity of all takers. When it equals current, the stock is
            // fully claimed (for example current 20 with two bees of 10), and no more are allowed.
            if (!get && !empty && need != current)
            {
                GiveAllow = true;
            }
            else
            {
                GiveAllow = false;
            }
        }
        // Stop overrides both results.
        if (Stop)
        {
            GiveAllow = false;
            GetAllow = false;
        }
    }
    /// <summary>
    /// Moves the bee's load in, up to RealMax. With RealMax 50, current 45 and a load of 10,
    /// current becomes 50 and the bee keeps 5. Otherwise the whole load moves and the bee's ResType
    /// becomes All.
    /// </summary>
    public void Get(Bee b)
    {
        if (RealMax - current < b.buffer)
        {
            b.buffer -= (RealMax - current);
            current = RealMax;
        }
        else
        {
            current += b.buffer;
            b.buffer = 0;
            b.ResType = Main.StoreType.All;
        }
        // A Digger always leaves the list after a drop; other bees leave only if their task is no
        // longer this storage.
        if (WorkersGet.Contains(b) && b.GetTask() != this || (b.Base.Type == Main.BeeType.Digger))
        {
            WorkersGet.Remove(b);
        }
        Fresh();
    }
    /// <summary>
    /// Overwrites the bee's buffer with up to its capacity: current 7 and capacity 10 give the bee
    /// 7 and leave 0. The bee's ResType is set to this storage's type.
    /// </summary>
    public void Give(Bee b)
    {
        if (current >= b.Base.maxBufferAdd)
        {
            b.buffer = b.Base.maxBufferAdd;
            current -= b.Base.maxBufferAdd;
        }
        else
        {
            b.buffer = current;
            current = 0;
        }
        b.ResType = type;
        if (WorkersGive.Contains(b) && b.GetTask() != this || (b.Base.Type == Main.BeeType.Digger))
        {
            WorkersGive.Remove(b);
        }
        Fresh();
    }
}
