/*
 * Turns the factory cycle into a queue of products to build. Queue holds indexes into
 * Base.Products. CanStart takes the time and cost of the first entry, and removes that entry only
 * when the base class actually starts a cycle. EndWork spawns the product's prefab at
 * PointToSpawn, links some products to this building, may set Steam achievements, and then repeats
 * the base reset. AddInQueue, RemoveFromQueue and FreshQueue keep Queue and the per-product text
 * labels in step, and Choosed builds one button and one label per product.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SotaSpecProdaction : SotaSpecFactory
{
    public List<int> Queue;
    public Transform PointToSpawn;
    public List<TextMeshProUGUI> queue;
    public int PrepObject;
    public override void Start()
    {
        // Prodaction is set before the base Start runs, so the base does not register this
        // building as Factory.
        Prodaction = this;
        base.Start();
    }
    public override void CanStart()
    {
        // Example: with MaxBees 10, a cycle can start with 9 bees but not with 10. While this
        // check fails, the base wait timer does not advance either.
        if (Queue.Count != 0 && (Main.Ins.Bees.Count + 1) <= Main.Ins.MaxBees)
        {
            PrepObject = Queue[0];
            TimeProd = Base.Products[PrepObject].TimeToDoAdd;
            Cost = Base.Products[PrepObject].CostAdd;
            base.CanStart();
            // working is only true here if the base class started a cycle during this call.
            if (working == true)
            {
                PrepObject = Queue[0];
                Queue.Remove(Queue[0]);
                FreshQueue();
            }
        }
    }
    public override void EndWork()
    {
        // A value of -1 means no product is pending. It is set after spawning, so a repeated
        // EndWork spawns nothing.
        if (PrepObject != -1)
        {
            GameObject B = Instantiate(Base.Products[PrepObject].Prefab, PointToSpawn.position, Quaternion.identity, Main.Ins.BeeFolder.transform);
            // These three products get this building's HP as their ChillFly position, along with a
            // fixed name.
            if(Base.Products[PrepObject].Name == "WarBee2")
            {
                B.GetComponent<ChillFly>().ChillPosition = GetComponent<HP>();
                B.GetComponent<ChillFly>().Name = "Camp";
            }
            if (Base.Products[PrepObject].Name == "WarBee3")
            {
                B.GetComponent<ChillFly>().ChillPosition = GetComponent<HP>();
                B.GetComponent<ChillFly>().Name = "Bunker";
            }
            if (Base.Products[PrepObject].Name == "Medicbee")
            {
                B.GetComponent<ChillFly>().ChillPosition = GetComponent<HP>();
                B.GetComponent<ChillFly>().Name = "Hospital";
            }
            PrepObject = -1;
            int bees = Main.Ins.Bees.Count;
            // The Steam stats calls run only when SteamManager reports that it is initialized.
            if (bees == Main.Ins.MaxBees - 1 && SteamManager.Initialized)
            {
                Steamworks.SteamUserStats.RequestCurrentStats();
                Steamworks.SteamUserStats.SetAchievement("BeeEmpireAchHeader");
                Steamworks.SteamUserStats.StoreStats();
            }
            if (bees == 299 && SteamManager.Initialized)
            {
                Steamworks.SteamUserStats.RequestCurrentStats();
                Steamworks.SteamUserStats.SetAchievement("300AchHeader");
                Steamworks.SteamUserStats.StoreStats();
            }
        }
        // This repeats the base reset instead of calling base.EndWork, so the spawn happens first.
        working = false;
        waiting = true;
        if (StorageOut != null)
            StorageOut.current = Mathf.Round(StorageOut.current);
        timer = 0;
        foreach (SotaStorage SI in StorageIn)
            SI.current = Mathf.Round(SI.current);
    }
    public void AddInQueue(string productName)
    {
        for(int i = 0; i < Base.Products.Count; i++)
        {
            if(productName==Base.Products[i].Name)
            {
                int count = 0;
                // A label that is not a number counts as 0. Label i belongs to product i, because
                // Choosed builds the labels in Products order.
                int.TryParse(queue[i].text, out count);
                count++;
                queue[i].text = count.ToString();
                // An unknown product name matches nothing, so neither the label nor Queue changes.
                Queue.Add(i);
                break;
            }
        }
    }
    public void RemoveFromQueue(string productName)
    {
        if (Queue.Count > 0)
        {
            for (int i = 0; i < Base.Products.Count; i++)
            {
                if (productName == Base.Products[i].Name)
                {
                    int last = -1;
                    // Finds the last queued entry of this product and removes that one.
                    for (int j = 0; j < Queue.Count; j++)
                    {
                        if (Queue[j] == i)
                        {
                            last = j;
                        }
                    }
                    // If the product is not queued, nothing is removed, but the labels are still
                    // refreshed.
                    if (last != -1)
                        Queue.RemoveAt(last);
                    break;
                }
            }
            FreshQueue();
        }
    }
    public void FreshQueue()
    {
        // The labels only exist after Choosed has run. Without them, nothing is updated.
        if (queue.Count != 0)
        {
            for (int i = 0; i < Base.Products.Count; i++)
            {
                int count = 0;
                for (int j = 0; j < Queue.Count; j++)
                    if (Queue[j] == i) count++;
                // Each label is recounted from Queue, so it always matches the current queue
                // contents.
                queue[i].text = count.ToString();
            }
        }
        else return;
    }
    public override void Stoping(bool stop, bool change,Button B)
    {
        base.Stoping(stop, change, B);
    }
    public override void Choosed()
    {
        base.Choosed();
        // A new label list is built on each call, one label per product in order, which keeps
        // queue[i] aligned with Products[i].
        queue = new List<TextMeshProUGUI>();
        foreach (Be B in Base.Products)
        {
            GameObject BuildB = Instantiate(TabGroup.Ins.ButtonPref, TabGroup.Ins.BuildPan.transform);
            BuildB.transform.GetChild(0).GetComponent<Image>().sprite = B.Icon;
            queue.Add(BuildB.transform.GetChild(1).GetComponent<TextMeshProUGUI>());
            QueueTrigger QT = BuildB.AddComponent<QueueTrigger>();
            QT.Name = B.Name;
            QT.prodaction = this;
            ToolTipTrigger TT = BuildB.GetComponent<ToolTipTrigger>();
            TT.Header = B.Header;
            TT.Content = B.Content;
            TT.Cost = B.CostAdd;
            TabGroup.Ins.Buttons.Add(BuildB);
        }
        FreshQueue();
    }

}
