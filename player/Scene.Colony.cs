// The colony part of SampleScene (issue 5: J10 worker bees, J11 production, J12 queen and bees): the
// parts the hive part's building prefabs get through its registry (Scene.Hive.cs), namely the
// resource factories (SotaSpecFactory: input and output storages and a plain timeline) and the
// bee-making buildings (SotaSpecProdaction: an input storage for each resource its products cost),
// the School's builder that leaves through the door (ViletSchool, BeeFlyBucket), the eggs in the
// worker bees' price and the builders' work effects. The worker bees, the queen, the egg and
// resource storages of the starting hive and the colony stats panel are in Scene.cs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scene
{
    /// <summary>The resource factories: what a cycle takes from the input storages and what it puts
    /// into the output storage.</summary>
    static readonly (string name, (Main.StoreType type, float count)[] takes, Main.StoreType makes, float count)[] Factories =
    {
        ("WaxFactory", new[] { (Main.StoreType.Pilca, 10f) }, Main.StoreType.Vosk, 10),
        ("HoneyFactory", new[] { (Main.StoreType.Nectar, 10f) }, Main.StoreType.Med, 10),
        ("RagweedFactory", new[] { (Main.StoreType.Med, 10f), (Main.StoreType.Pilca, 10f) }, Main.StoreType.Ambrosia, 5),
        ("HQWaxFactory", new[] { (Main.StoreType.Vosk, 10f), (Main.StoreType.Ambrosia, 5f) }, Main.StoreType.Ucrep, 5),
    };

    /// <summary>The buildings that make bees, with their products (Be names).</summary>
    static readonly (string name, string[] products)[] BeeMakers =
    {
        ("BeeFactory", new[] { "IdleBee", "BuilderBee" }),
        ("School", new[] { "BuilderBee2" }),
        ("Camp", new[] { "WarBee2" }),
        ("Bunker", new[] { "WarBee3" }),
        ("Hospital", new[] { "Medicbee" }),
    };

    /// <summary>The hive part's hook: runs inside Engine.Assets(), after the bees' data and prefabs
    /// and before the building prefabs are made.</summary>
    static partial void ColonyParts()
    {
        // A worker bee hatches from one of the queen's eggs.
        foreach (var n in new[] { "IdleBee", "BuilderBee" })
            bes[n].Cost = bes[n].CostAdd = Cost((Main.StoreType.Egg, 1), (Main.StoreType.Med, 10));
        BuilderEffects(bes["BuilderBee"].Prefab);
        SchoolBeePrefab();

        foreach (var f in Factories)
        {
            var (takes, makes, count) = (f.takes, f.makes, f.count);
            FinalParts[f.name] = (g, c) => FactoryParts(g, c, takes, makes, count);
        }
        foreach (var m in BeeMakers)
        {
            var products = m.products;
            // The war part's bees exist only when it is built; without them the building stays plain.
            if (products.All(bes.ContainsKey)) FinalParts[m.name] = (g, c) => BeeMakerParts(g, c, products.Select(p => bes[p]).ToList());
        }
    }

    /// <summary>A builder's work at a site: its spray, its knocking clip and its sound (Bee.Builder).</summary>
    static void BuilderEffects(GameObject bee)
    {
        var b = bee.GetComponent<Bee>();
        b.spray = Particles("spray", bee.transform);
        b.WorkAnim = bee.AddComponent<Animation>();
        b.WorkAnim.playAutomatically = false;
        b.WorkAnim.clip = new AnimationClip { name = "Stuchanie", length = 0.5f };
        b.WorkAudio = Sound("WorkAudio", bee.transform, 1);
    }

    /// <summary>The School's builder (BuilderBee2): a builder bee that first leaves the school
    /// (ViletSchool opens the door "dor" and moves it out) and then flies up to "go" (BeeFlyBucket,
    /// off until ViletSchool turns it on); both points travel with it, so the flight ends 6 ahead of
    /// and 2 above where it left.</summary>
    static void SchoolBeePrefab()
    {
        var card = BeeCard("BuilderBee2", Main.BeeType.Builder);
        card.Cost = card.CostAdd = Cost((Main.StoreType.Egg, 1), (Main.StoreType.Med, 10), (Main.StoreType.Vosk, 10));
        card.BuildSpeed = card.BuildSpeedAdd = 2;
        card.TimeToDo = card.TimeToDoAdd = 15;
        var g = BeePrefab(card);
        BuilderEffects(g);
        var bucket = g.AddComponent<BeeFlyBucket>();
        bucket.enabled = false;
        bucket.Speed = 100;
        bucket.go = Child("go", g.transform, new Vector3(0, 2, 6)).transform;
        var vilet = g.AddComponent<ViletSchool>();
        vilet.bfb = bucket;
        vilet.dor = Child("dor", g.transform, new Vector3(0, 0, 0.6f));
        Mesh(vilet.dor, "Door");
    }

    /// <summary>A one-cell storage inside a building: fed by bees (get) or emptied by them (give).</summary>
    static SotaStorage StoragePart(GameObject building, Constraction c, Main.StoreType type, float capacity, bool get, Vector3 local)
    {
        var s = Child(type + (get ? "In" : "Out"), building.transform, local).AddComponent<SotaStorage>();
        Mesh(s.gameObject, type + "Store");
        s.Base = c;
        s.type = type;
        s.get = get;
        s.give = !get;
        s.NoAddReal = true;
        s.RealMax = capacity;
        StoreMarkers(s);
        var spec = building.GetComponent<SotaSpec>();
        if (get) spec.StorageIn.Add(s);
        else spec.StorageOut = s;
        return s;
    }

    /// <summary>The cells of a building's footprint (its root and its "Part" children), where its
    /// storages stand.</summary>
    static List<Vector3> Footprint(GameObject g)
    {
        var spots = new List<Vector3> { Vector3.zero };
        foreach (Transform t in g.transform) if (t.name == "Part") spots.Add(t.localPosition);
        return spots;
    }

    /// <summary>A resource factory: input storages for what a cycle takes (room for two cycles), an
    /// output storage for three cycles, and a timeline in its plainest form: the filler sinks the
    /// inputs in the first 40% of the cycle and fills the output in the last 40% (FillerObject), a
    /// wheel turns, a clip and a sound play while it works, and particles show while it fills.</summary>
    static void FactoryParts(GameObject g, Constraction c, (Main.StoreType type, float count)[] takes, Main.StoreType makes, float count)
    {
        c.ResourcesProd = c.ResourcesProdAdd = Cost(takes);
        c.CountProd = c.CountProdAdd = count;
        c.TimeProd = c.TimeProdAdd = 10;
        c.WaitProdAdd = 2;
        var spots = Footprint(g);
        for (int i = 0; i < takes.Length; i++)
            StoragePart(g, c, takes[i].type, takes[i].count * 2, true, spots[i % spots.Count]);
        StoragePart(g, c, makes, count * 3, false, spots[spots.Count - 1]);

        var f = g.GetComponent<SotaSpecFactory>();
        Timeline(f, true);
    }

    /// <summary>The timeline parts every working building shares; the filler moves the resources
    /// (inputs only, or inputs and output).</summary>
    static void Timeline(SotaSpecFactory f, bool output)
    {
        var t = f.transform;
        var wheel = Child("Rotating", t, new Vector3(0, 1, 0));
        Mesh(wheel, "Wheel");
        f.Rotators.Add(new Rotator { Rotating = wheel.transform, Speed = 1, whenOn = 0.05f, WhenSpeedUp = 0.1f, whenOff = 0.9f, WhenSpeedDown = 1 });

        var filler = Child("Filler", t, new Vector3(0, 0.5f, 0));
        Mesh(filler, "Filler");
        f.Fillers.Add(new FillerObject
        {
            Filler = filler.transform,
            FilledPointOne = Child("FilledPointOne", t, new Vector3(0, 0.5f, 0)).transform,
            FilledPointTwo = Child("FilledPointTwo", t, new Vector3(0, 1.5f, 0)).transform,
            StoreIn = true,
            StoreOut = output,
            whenOn = 0, whenOnStop = 0.4f,
            whenOff = 0.6f, whenOffStop = 1,
        });

        f.Parts.Add(new Effects { Part = Particles("Part", t), whenOn = 0.6f, whenOff = 1 });

        var anim = t.gameObject.AddComponent<Animation>();
        anim.playAutomatically = false;
        anim.clip = new AnimationClip { name = "Work", length = 1 };
        f.Anims.Add(new Anim { anim = anim, Which = "", whenOn = 0.05f, whenOff = 0.95f });

        f.Audios.Add(new AudioProd { source = Sound("source", t, 2), whenOn = 0.05f, whenOff = 0.95f });
    }

    /// <summary>A building that makes bees (SotaSpecProdaction): its products, an input storage for
    /// each resource they cost (room for two bees) and the same timeline without an output; the new
    /// bee appears at PointToSpawn.</summary>
    static void BeeMakerParts(GameObject g, Constraction c, List<Be> products)
    {
        c.Products = products;
        var spots = Footprint(g);
        var types = products.SelectMany(p => p.Cost).GroupBy(r => r.type).Select(r => (type: r.Key, count: r.Max(x => x.count))).ToList();
        for (int i = 0; i < types.Count; i++)
            StoragePart(g, c, types[i].type, types[i].count * 2, true, spots[i % spots.Count]);
        Timeline(g.GetComponent<SotaSpecFactory>(), false);
    }
}
