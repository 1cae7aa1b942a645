// The war part of SampleScene (issue 7): the waves' list and their enemies (the three hornets, the
// two rocket dragonflies, the cloud dragonfly, Motel and the bomber) with their projectiles and
// effects, the war and medic bees and the allied hornets (Be data and prefabs), the healthbar on
// units, the sea the shots fall into, the abilities' timers and the end panel's refresh. The
// turrets (and the radar) get their parts through the hive part's registry (WarParts, below).
// Values are plain working ones; art and sound are blank placeholders.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scene
{
    /// <summary>The layer enemies' bodies are on: bolts and arrows stick only in layer 9.</summary>
    const int EnemyLayer = 9;
    /// <summary>The sea's surface (rockets and bombs splash on layer 4) and the deep water below it
    /// (a dead flyer that reaches layer 7 sinks slowly).</summary>
    const int WaterLayer = 4, DeepWaterLayer = 7;

    static GameObject explFxPrefab, waterExplFxPrefab;
    static GameObject rocketPrefab, toxicCloudPrefab, motelBombPrefab, bombPrefab;
    static GameObject hornetPrefab, hornet2Prefab, hornet3Prefab, bomberPrefab;
    static GameObject dragonFlyRocketPrefab, dragonFlyRocket2Prefab, dragonFlyCloudPrefab, motelPrefab;
    static GameObject boltPrefab, bulletPrefab, arrowPrefab, k52BulletPrefab, c1RocketPrefab, werferRocketPrefab;

    // =============================================================================================
    // Assets (inside Engine.Assets(), after the worker bees and the queen)
    // =============================================================================================

    static void BuildWarAssets()
    {
        explFxPrefab = EffectPrefab("ExplFX", 1f);
        waterExplFxPrefab = EffectPrefab("WaterExplFX", 1f);

        BuildEnemyShots();
        BuildTurretShots();
        hornetPrefab = HornetPrefab("Hornet", 100, 5);
        hornet2Prefab = HornetPrefab("Hornet2", 200, 8);
        hornet3Prefab = HornetPrefab("Hornet3", 300, 12);
        bomberPrefab = BomberPrefab();
        dragonFlyRocketPrefab = DragonflyPrefab("DragonFlyRocket", HP.FriendType.DragonFlyRocket, DragonflyAttack.FriendType.Rocket, 300, 11, 0.3f);
        dragonFlyRocket2Prefab = DragonflyPrefab("DragonFlyRocket2", HP.FriendType.DragonFlyRocket, DragonflyAttack.FriendType.Rocket, 500, 11, 0.2f);
        dragonFlyCloudPrefab = DragonflyPrefab("DragonFlyCloud", HP.FriendType.DragonFlyCloud, DragonflyAttack.FriendType.Clouds, 300, 5, 0.5f);
        motelPrefab = DragonflyPrefab("Motel", HP.FriendType.DragonFlyRocket, DragonflyAttack.FriendType.Motel, 400, 11, 0.4f);

        // War bees rest at a Camp (WarBee2) or a Bunker (WarBee3), medics at a Hospital; without
        // one they rest by the queen. Allied hornets rest by the queen.
        WarBeePrefab(WarBeeCard("WarBee2", 50, 25, 1200), c => c.WarBee2 = true);
        WarBeePrefab(WarBeeCard("WarBee3", 80, 40, 1000), c => c.WarBee3 = true);
        MedicPrefab(WarBeeCard("Medicbee", 30, 0, 800, Main.BeeType.Medic));
        WarBeePrefab(WarBeeCard("Peaceful2Hornet", 60, 20, 1000), c => { });
        WarBeePrefab(WarBeeCard("Peaceful3Hornet", 100, 30, 1000), c => { });

        // The queen shows her health bar when hurt, as every fighting unit does.
        var queen = kingPrefab.GetComponent<HP>();
        queen.Healthbar = true;
        queen.HealthbarOffset = new Vector3(0, 2, 0);
    }

    /// <summary>A projectile body: a trigger collider on a kinematic rigidbody, so it meets
    /// colliders that have no rigidbody of their own (cells, the sea).</summary>
    static Rigidbody ShotBody(GameObject g, float radius)
    {
        var c = g.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = true;
        var rb = g.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        return rb;
    }

    /// <summary>The dragonflies' rockets, toxic clouds and Motel's bombs, and the bomber's bomb.</summary>
    static void BuildEnemyShots()
    {
        rocketPrefab = new GameObject("Rocket");
        var rocket = rocketPrefab.AddComponent<Rocket>();
        rocket.MeshRendererGO = Mesh(rocketPrefab, "Rocket");
        rocket.Fire = Particles("Fire", rocketPrefab.transform, true);
        rocket.Smoke = Particles("Smoke", rocketPrefab.transform, true);
        rocket.ExplFX = explFxPrefab;
        rocket.WaterExplFX = waterExplFxPrefab;
        rocket.SpeedRocket = 17;
        rocket.Damage = 20;
        ShotBody(rocketPrefab, 0.2f);

        toxicCloudPrefab = new GameObject("ToxicCloud");
        Mesh(toxicCloudPrefab, "ToxicCloud");
        var cloud = toxicCloudPrefab.AddComponent<ToxicCloud>();
        cloud.Damage = 15;
        var cc = toxicCloudPrefab.AddComponent<SphereCollider>();
        cc.radius = 0.5f;
        cc.isTrigger = true;
        cloud.RB = toxicCloudPrefab.AddComponent<Rigidbody>();
        cloud.RB.useGravity = false;
        cloud.RB.drag = 2;

        motelBombPrefab = new GameObject("MotelBomb");
        var mb = motelBombPrefab.AddComponent<MotelBomb>();
        mb.ModelBomb = Child("ModelBomb", motelBombPrefab.transform);
        mb.MeshRendererGO = Mesh(mb.ModelBomb, "MotelBomb");
        mb.ExplFX = explFxPrefab;
        mb.WaterExplFX = waterExplFxPrefab;
        mb.SpeedRocket = 17;
        mb.Damage = 30;
        ShotBody(motelBombPrefab, 0.3f);

        bombPrefab = new GameObject("Bomb");
        Mesh(bombPrefab, "Bomb");
        var bomb = bombPrefab.AddComponent<Bomb>();
        bomb.Damage = 50;
        bomb.ExplFX = explFxPrefab;
        ShotBody(bombPrefab, 0.3f);
    }

    /// <summary>What every flyer that can be shot has: its body on a layer, a box collider, a
    /// rigidbody its flight script pushes, health with a bar and fight/death clouds, smoke when badly
    /// hurt, wings (HP stops their animator at death) that turn opaque when it sinks, and a voice.</summary>
    static HP FlyerBody(GameObject g, HP.FriendType type, float hp, Vector3 size, float drag, float mass, int layer)
    {
        g.layer = layer;
        Mesh(g, g.name);
        Box(g, size);
        var rb = g.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.drag = drag;
        rb.angularDrag = 5;
        rb.mass = mass;
        var h = g.AddComponent<HP>();
        h.type = type;
        h.hp = hp;
        h.TimeToDead = 5;
        h.CloudsFight = cloudsFightPrefab;
        h.CloudsDead = cloudsDeadPrefab;
        h.HealVfx = Particles("HealVfx", g.transform);
        h.Healthbar = true;
        h.HealthbarOffset = new Vector3(0, size.y + 0.8f, 0);
        var smoke = Particles("CrushVfx1", g.transform, true);
        smoke.gameObject.SetActive(false);
        h.CrushVfx1 = smoke.gameObject;

        var swings = Child("Swings", g.transform);
        swings.AddComponent<Animator>();
        var wings = Child("TransparentKrilo", swings.transform);
        var wingRenderer = Mesh(wings, "TransparentWings");
        var flap = swings.AddComponent<Swings>();
        flap.SpeedSwings = 0.5f;
        flap.Audio = swings.AddComponent<AudioSource>();
        flap.Audio.playOnAwake = false;

        var sink = g.AddComponent<SlowDeadWater>();
        sink.rb = rb;
        sink.WaterExplFX = waterExplFxPrefab;
        sink.CrushVfx = new[] { smoke };
        sink.TransparentKrilo = new[] { wingRenderer };
        sink.OraqueKrilo = BlankMat("OpaqueWings");

        g.AddComponent<AudioSource>().playOnAwake = false;
        return h;
    }

    /// <summary>A hornet: it seeks war bees, bees, then the queen (EnemySearch), flies at them
    /// (BeeFlyMelee) and stings within 3 units (EnemyAttack).</summary>
    static GameObject HornetPrefab(string name, float hp, float damage)
    {
        var g = new GameObject(name);
        var h = FlyerBody(g, HP.FriendType.Hornet, hp, new Vector3(0.8f, 0.6f, 1.2f), 2, 1, EnemyLayer);
        var fly = g.AddComponent<BeeFlyMelee>();
        fly.type = BeeFlyMelee.FriendType.WarBee;
        fly.war = true;
        fly.RB = g.GetComponent<Rigidbody>();
        fly.Speed = 1000;
        var attack = g.AddComponent<EnemyAttack>();
        attack.Damage = damage;
        var search = g.AddComponent<EnemySearch>();
        search.enemyAttack = attack;
        search.BeeFlyScr = fly;
        search.hp = h;
        h.enemySearch = search;
        return g;
    }

    /// <summary>The bomber: it picks a building (BomberSearch), flies at 15 (BeeFlyBomber, held up
    /// against gravity), drops three bombs from StartBomb, below its body, and leaves.</summary>
    static GameObject BomberPrefab()
    {
        var g = new GameObject("Bomber");
        var h = FlyerBody(g, HP.FriendType.Bomber, 400, new Vector3(2f, 0.8f, 2.5f), 1, 10, EnemyLayer);
        var rb = g.GetComponent<Rigidbody>();
        rb.useGravity = true;
        var fly = g.AddComponent<BeeFlyBomber>();
        fly.FlightAltitude = 15;
        fly.Speed = 5000;
        fly.RB = rb;
        var attack = g.AddComponent<BomberAttack>();
        attack.StartBomb = Child("StartBomb", g.transform, new Vector3(0, -3, 0)).transform;
        attack.Bomb = bombPrefab;
        attack.BombCount = 3;
        attack.BeeFlyBomber = fly;
        attack.HP = h;
        var search = g.AddComponent<BomberSearch>();
        search.BomberAttackScr = attack;
        search.BeeFlyBomberScr = fly;
        attack.BomberSearch = search;
        h.bomberSearch = search;
        return g;
    }

    /// <summary>A dragonfly (rockets, toxic clouds or Motel's bombs): twelve launch slots under its
    /// body (a rocket's slot faces backwards, as its shot is aimed along -forward; a bomb falls
    /// down and forwards from its slot), the cloud outlet below it.</summary>
    static GameObject DragonflyPrefab(string name, HP.FriendType type, DragonflyAttack.FriendType mode, float hp, int ammo, float cooldownShot)
    {
        var g = new GameObject(name);
        var h = FlyerBody(g, type, hp, new Vector3(1.2f, 0.5f, 2f), 1, 1, EnemyLayer);
        var fly = g.AddComponent<BeeFlyDragonfly>();
        fly.Speed = 500;
        fly.FlightAltitude = 12;
        fly.RB = g.GetComponent<Rigidbody>();
        var attack = g.AddComponent<DragonflyAttack>();
        attack.type = mode;
        attack.Rocket = rocketPrefab;
        attack.ToxicClouds = toxicCloudPrefab;
        attack.MotelBomb = motelBombPrefab;
        for (int i = 0; i < 12; i++)
        {
            var slot = Child("RocketsPull", g.transform, new Vector3(i % 2 == 0 ? -0.4f : 0.4f, -1.2f, -0.9f + 0.15f * i));
            if (mode == DragonflyAttack.FriendType.Rocket)
            {
                slot.transform.localRotation = Quaternion.Euler(0, 180, 0);
                Mesh(slot, "Rocket");
            }
            attack.RocketsPull.Add(slot.transform);
        }
        attack.LaunchRockets = ammo;
        attack.CooldownShot = cooldownShot;
        attack.CooldownReload = 0.5f;
        attack.CloudsStart = Child("CloudsStart", g.transform, new Vector3(0, -1.5f, 0)).transform;
        attack.BeeFlyDragonfly = fly;
        attack.HP = h;
        attack.Audio = g.GetComponent<AudioSource>();
        attack.AudioShot = BlankClip("AudioShot");
        var search = g.AddComponent<DragonflySearch>();
        search.DragonflyAttack = attack;
        search.BeeFlyDragonfly = fly;
        attack.DragonflySearch = search;
        h.dragonflySearch = search;
        return g;
    }

    static Be WarBeeCard(string name, float health, float damage, float speed, Main.BeeType type = Main.BeeType.Military)
    {
        var b = BeeCard(name, type);
        b.Health = b.HealthAdd = health;
        b.Damage = b.DamageAdd = damage;
        b.Speed = b.SpeedAdd = speed;
        b.HealToSec = b.HealToSecAdd = type == Main.BeeType.Medic ? 10 : 0;
        b.Cost = b.CostAdd = Cost((Main.StoreType.Med, 20), (Main.StoreType.Pilca, 10));
        return b;
    }

    /// <summary>What war and medic bees share: a body on the default layer, a Bee (so the colony
    /// counts and saves it), flight to a target (BeeFlyMelee) or a rest flight (ChillFly).</summary>
    static (HP hp, BeeFlyMelee fly, ChillFly chill) FighterBody(Be card, HP.FriendType type, BeeFlyMelee.FriendType flyType)
    {
        var g = new GameObject(card.Name);
        var h = FlyerBody(g, type, card.Health, new Vector3(0.5f, 0.5f, 0.7f), 2, 1, 0);
        h.BeeCard = card;
        var rb = g.GetComponent<Rigidbody>();
        var chill = g.AddComponent<ChillFly>();
        chill.Speed = 400;
        chill.Chill = true;
        var fly = g.AddComponent<BeeFlyMelee>();
        fly.type = flyType;
        fly.war = flyType == BeeFlyMelee.FriendType.WarBee;
        fly.RB = rb;
        fly.Chill = chill;
        fly.Speed = card.Speed;
        var bee = g.AddComponent<Bee>();
        bee.Base = card;
        bee.hp = h;
        bee.beeFly = fly;
        card.Prefab = g;
        return (h, fly, chill);
    }

    /// <summary>A war bee (or an allied hornet): it seeks the nearest hornet, else the nearest
    /// enemy in range (DefenderSearch), and strikes within 2 units (DefenderAttack).</summary>
    static GameObject WarBeePrefab(Be card, System.Action<ChillFly> restPlace)
    {
        var (h, fly, chill) = FighterBody(card, HP.FriendType.WarBee, BeeFlyMelee.FriendType.WarBee);
        restPlace(chill);
        var g = h.gameObject;
        var attack = g.AddComponent<DefenderAttack>();
        attack.type = DefenderAttack.FriendType.Melee;
        attack.Damage = card.Damage;
        var search = g.AddComponent<DefenderSearch>();
        search.DefenderHP = h;
        search.defenderAttack = attack;
        search.BeeFlyScr = fly;
        search.AttackRange = 100;
        h.defenderAttack = attack;
        h.BeeFlyMelee = fly;
        return g;
    }

    /// <summary>The medic bee: a bee (HP type Bee) that seeks the hurt queen, war bees, then bees
    /// while no enemy is about (MedicSearch) and heals within 2 units (MedicHeal).</summary>
    static GameObject MedicPrefab(Be card)
    {
        var (h, fly, chill) = FighterBody(card, HP.FriendType.Bee, BeeFlyMelee.FriendType.MedicBee);
        chill.Medicbee = true;
        var g = h.gameObject;
        var heal = g.AddComponent<MedicHeal>();
        heal.HealToSec = card.HealToSec;
        var search = g.AddComponent<MedicSearch>();
        search.medicHeal = heal;
        search.hpBee = h;
        search.BeeFlyScr = fly;
        search.Chill = chill;
        h.MedicHeal = heal;
        h.BeeFly = fly;
        return g;
    }

    // =============================================================================================
    // The scene (after Main and the canvas are built, before the roots wake)
    // =============================================================================================

    static void BuildWar()
    {
        BuildWaveList();
        waves.Hornet = hornetPrefab;
        waves.Hornet2 = hornet2Prefab;
        waves.Hornet3 = hornet3Prefab;
        waves.Bomber = bomberPrefab;
        waves.DragonFlyRocket = dragonFlyRocketPrefab;
        waves.DragonFlyRocket2 = dragonFlyRocket2Prefab;
        waves.DragonFlyCloud = dragonFlyCloudPrefab;
        waves.Motel = motelPrefab;

        main.MilitaryBeePrefab = bes["WarBee2"].Prefab;

        // The sea (the hive part gives it its collider): its surface is the water that rockets
        // and bombs splash on, and the deep water below catches dead flyers.
        ocean.layer = WaterLayer;
        var deep = Child("DeepWater", ocean.transform, new Vector3(0, -2.1f, 0));
        deep.layer = DeepWaterLayer;
        Box(deep, new Vector3(1000, 3, 1000));

        // The abilities: allied hornets (three a call) and the retreat, each with a 30 s cooldown
        // (Min counts down to -1, so Min 0 and Sec 30 give 00:30).
        var hornets = hud.Find("Abilities").GetComponent<CallOfPeacefulHornets>();
        hornets.Peaceful2Hornet = bes["Peaceful2Hornet"].Prefab;
        hornets.Peaceful3Hornet = bes["Peaceful3Hornet"].Prefab;
        hornets.MinToSpawn = 0;
        hornets.SecToSpawn = 30;
        var retreat = hornets.GetComponent<RetreatEnemy>();
        retreat.MinToSpawn = 0;
        retreat.SecToSpawn = 30;

        // The end panel's opening clip shows its title anew: game over or the demo's end set the
        // title's key after they switch the panel on.
        endAnim.AddClipEvent("Open", 0, endPanelTL, "ReFresh");
    }

    /// <summary>Waves.WavesList: each wave's enemy types and counts (CountMax is exclusive in
    /// Random.Range, so equal bounds give that count). The last wave repeats.</summary>
    static void BuildWaveList()
    {
        (Waves.WavesListVar.EnemyType, int)[][] list =
        {
            new[] { (Waves.WavesListVar.EnemyType.Hornet, 3) },
            new[] { (Waves.WavesListVar.EnemyType.Hornet, 5) },
            new[] { (Waves.WavesListVar.EnemyType.Hornet, 4), (Waves.WavesListVar.EnemyType.Hornet2, 2) },
            new[] { (Waves.WavesListVar.EnemyType.Hornet, 5), (Waves.WavesListVar.EnemyType.Bomber, 1) },
            new[] { (Waves.WavesListVar.EnemyType.Hornet2, 4), (Waves.WavesListVar.EnemyType.DragonRocket, 1) },
            new[] { (Waves.WavesListVar.EnemyType.Hornet, 6), (Waves.WavesListVar.EnemyType.DragonFlyCloud, 2) },
            new[] { (Waves.WavesListVar.EnemyType.Hornet3, 3), (Waves.WavesListVar.EnemyType.Motel, 1) },
            new[] { (Waves.WavesListVar.EnemyType.Hornet, 6), (Waves.WavesListVar.EnemyType.Hornet2, 3), (Waves.WavesListVar.EnemyType.DragonRocket2, 1) },
            new[] { (Waves.WavesListVar.EnemyType.Hornet3, 4), (Waves.WavesListVar.EnemyType.Bomber, 2), (Waves.WavesListVar.EnemyType.DragonFlyCloud, 1) },
            new[] { (Waves.WavesListVar.EnemyType.Hornet, 8), (Waves.WavesListVar.EnemyType.Hornet2, 4), (Waves.WavesListVar.EnemyType.Hornet3, 2), (Waves.WavesListVar.EnemyType.DragonRocket, 2), (Waves.WavesListVar.EnemyType.Motel, 1) },
        };
        waves.WavesList = new List<Waves.WavesInt>();
        foreach (var wave in list)
        {
            var entries = new List<Waves.WavesListVar>();
            foreach (var (type, count) in wave) entries.Add(new Waves.WavesListVar { type = type, CountMin = count, CountMax = count });
            waves.WavesList.Add(new Waves.WavesInt { WavesListVarList = entries });
        }
    }

    // =============================================================================================
    // Turrets: their shots (assets) and their parts, given to the hive part's final prefabs
    // =============================================================================================

    /// <summary>The turrets' shots: the ballista's bolt, the guns' bullet, the arrow (Sting and
    /// Khvacha), the 52K shell (Howitzer), the C1 rocket (S1) and the Werfer's rocket.</summary>
    static void BuildTurretShots()
    {
        // A bolt homes on its target; it has no rigidbody of its own, so once lodged its solid
        // collider (Col, switched on by the hit) belongs to the enemy's body.
        boltPrefab = new GameObject("Bolt");
        Mesh(boltPrefab, "Bolt");
        var bolt = boltPrefab.AddComponent<Bolt>();
        bolt.Damage = 60;
        bolt.ExplosionForce = 100;
        bolt.velocity = 50;
        var tr = Box(boltPrefab, new Vector3(0.3f, 0.3f, 1.2f));
        tr.isTrigger = true;
        bolt.ColTr = tr;
        bolt.Col = Box(boltPrefab, new Vector3(0.2f, 0.2f, 1.2f));
        bolt.Col.enabled = false;
        bolt.Audio = boltPrefab.AddComponent<AudioSource>();
        bolt.Audio.playOnAwake = false;

        // A bullet flies 3.2 units a step, so its trigger reaches back over the last step.
        bulletPrefab = new GameObject("Bullet");
        Mesh(bulletPrefab, "Bullet");
        var bullet = bulletPrefab.AddComponent<Bullet>();
        bullet.Damage = 20;
        bullet.velocity = 160;
        bullet.Light = Child("Light", bulletPrefab.transform);
        bullet.Light.AddComponent<Light>();
        var bc = Box(bulletPrefab, new Vector3(0.3f, 0.3f, 3.4f));
        bc.center = new Vector3(0, 0, -1.6f);
        bc.isTrigger = true;
        var brb = bulletPrefab.AddComponent<Rigidbody>();
        brb.isKinematic = true;
        brb.useGravity = false;

        // Arrows fly along their local -X axis: the launcher's slots turn them to face forward.
        arrowPrefab = ArrowShot<Arrow>("Arrow", 40, 60).gameObject;
        var c1 = ArrowShot<C1Rocket>("C1Rocket", 60, 0);
        c1RocketPrefab = c1.gameObject;
        c1.ExplFX = explFxPrefab;
        c1.FireStep2 = Particles("FireStep2", c1.transform);
        c1.SmokeStep2 = Particles("SmokeStep2", c1.transform);
        c1.MeshRocket = c1.GetComponent<MeshRenderer>();
        c1.Collider = c1.TriggerCollider;
        c1.Light = Child("Light", c1.transform);
        c1.Light.AddComponent<Light>();
        // The C1 rocket is driven by its velocity, not moved by hand.
        c1.RB.isKinematic = false;
        c1.RB.drag = 0;
        var werfer = ArrowShot<WerferRocket>("WerferRocket", 50, 40);
        werferRocketPrefab = werfer.gameObject;
        werfer.ExplFX = explFxPrefab;
        werfer.Light = Child("Light", werfer.transform);
        werfer.Light.AddComponent<Light>();

        // The 52K shell homes on a point near its target and bursts there (splash 12 units).
        k52BulletPrefab = new GameObject("K52bullet");
        var k52 = k52BulletPrefab.AddComponent<K52bullet>();
        k52.meshRenderer = Mesh(k52BulletPrefab, "K52bullet");
        k52.Damage = 80;
        k52.velocity = 110;
        k52.ExplFX = explFxPrefab;
        k52.Light = Child("Light", k52BulletPrefab.transform);
        k52.Light.AddComponent<Light>();
        ShotBody(k52BulletPrefab, 0.3f);
    }

    /// <summary>An Arrow (or a subclass): its trigger, a tracer and a kinematic body the hit removes.</summary>
    static T ArrowShot<T>(string name, float damage, float velocity) where T : Arrow
    {
        var g = new GameObject(name);
        Mesh(g, name);
        var a = g.AddComponent<T>();
        a.Damage = damage;
        a.velocity = velocity;
        a.rotationSpeed = 90;
        var c = Box(g, new Vector3(1.4f, 0.3f, 0.3f));
        c.isTrigger = true;
        a.TriggerCollider = c;
        a.Tracer = Particles("Tracer", g.transform, true).gameObject;
        a.RB = g.AddComponent<Rigidbody>();
        a.RB.isKinematic = true;
        a.RB.useGravity = false;
        return a;
    }

    /// <summary>What the turret buildings and the radar get from this part (the hive part's
    /// registry): their weapon on a base that turns (HingeDown) and a barrel that tilts
    /// (HingeTurret), its range, damage and cooldown in the Constraction (HP.RefreshStatsCard
    /// hands the *Add values to the weapon), and the radar's range bonus.</summary>
    static partial void WarParts()
    {
        FinalParts["Ballista"] = (g, c) =>
        {
            SetWeapon(c, 100, 60, 3);
            var (_, turret) = Hinges(g);
            var b = g.AddComponent<BalistaSearchShot>();
            b.ShootingDistanceMax = 100;
            // The ballista's hinge looks away from its target: the bolt leaves from its back.
            b.HingeTurret = turret;
            var start = Child("StartBullet", turret, new Vector3(0, 0, -1.2f));
            start.transform.localRotation = Quaternion.Euler(0, 180, 0);
            b.StartBullet = start.transform;
            b.bulletVisual = Child("BulletVisual", start.transform);
            Mesh(b.bulletVisual, "Bolt");
            b.bullet = boltPrefab;
            b.Anim = g.AddComponent<Animation>();
            b.Audio = Sound("Audio", g.transform);
            b.AudioShot = BlankClip("BalistaShot");
            g.GetComponent<HP>().BalistaSearchShot = b;
        };
        FinalParts["Machine gun"] = (g, c) => Gun(g, c, false, 0.25f, 50);
        FinalParts["Minigun"] = (g, c) => Gun(g, c, true, 0.06f, 60);
        FinalParts["Sting"] = (g, c) => Launcher(g, c, arrowPrefab, 4, 1f, 1f, 60, 40);
        FinalParts["Khvacha"] = (g, c) => Launcher(g, c, arrowPrefab, 8, 0.4f, 0.5f, 70, 40);
        FinalParts["Werfer"] = (g, c) => Launcher(g, c, werferRocketPrefab, 6, 0.5f, 1f, 80, 50);
        FinalParts["Howitzer"] = (g, c) =>
        {
            SetWeapon(c, 90, 80, 3);
            var (down, turret) = Hinges(g);
            var k = g.AddComponent<K52SearchShot>();
            k.HingeDown = down;
            k.HingeTurret = turret;
            k.bullet = k52BulletPrefab;
            k.CooldownTime = 3;
            k.FireFX = new[] { Particles("FireFX", turret, false) };
            k.FireFX[0].transform.localPosition = new Vector3(0, 0, 1.6f);
            k.AnimShot = turret.gameObject.AddComponent<Animation>();
            k.AudioShot = Sound("AudioShot", g.transform);
            g.GetComponent<HP>().k52SearchShot = k;
        };
        FinalParts["S1"] = (g, c) =>
        {
            SetWeapon(c, 100, 60, 1);
            var (down, turret) = Hinges(g);
            var s = g.AddComponent<C1SearchShot>();
            s.HingeDown = down;
            s.HingeTurret = turret;
            s.bullet = c1RocketPrefab;
            s.CooldownShot = 1;
            s.CooldownReload = 2;
            for (int i = 0; i < 4; i++)
            {
                var slot = Child("ArrowPull", turret, new Vector3(i % 2 == 0 ? -0.4f : 0.4f, i < 2 ? 0.2f : -0.2f, 0.8f));
                Mesh(slot, "C1Rocket");
                s.ArrowPull.Add(slot.transform);
                s.SmokePull.Add(Particles("SmokePull", slot.transform));
            }
            s.AudioShot = Sound("AudioShot", g.transform);
            g.GetComponent<HP>().C1SearchShot = s;
        };
        FinalParts["Radar"] = (g, c) =>
        {
            var r = g.AddComponent<Radar>();
            r.Constractions = new[] { "Machine gun", "Minigun", "Sting", "Howitzer", "Khvacha", "Werfer", "S1" }.Select(n => constractions[n]).ToArray();
            // A multiplier: 1.5 widens each tower's range by half its base range.
            r.ShootingDistanceMaxAdd = 1.5f;
            g.GetComponent<HP>().Radar = r;
        };
    }

    /// <summary>A turret's range, damage and cooldown, and their *Add values as MakeCards sets them.</summary>
    static void SetWeapon(Constraction c, float range, float damage, float cooldown)
    {
        c.ShootingDistanceMax = c.ShootingDistanceMaxAdd = range;
        c.Damage = c.DamageAdd = damage;
        c.CooldownTime = c.CooldownTimeAdd = cooldown;
    }

    static (Transform down, Transform turret) Hinges(GameObject g)
    {
        var down = Child("HingeDown", g.transform, new Vector3(0, 0.5f, 0));
        Mesh(down, "HingeDown");
        var turret = Child("HingeTurret", down.transform, new Vector3(0, 0.6f, 0));
        Mesh(turret, "HingeTurret");
        return (down.transform, turret.transform);
    }

    /// <summary>The machine gun and the minigun (BoforsSearchShot): two barrels firing bullets in
    /// turn; the minigun spins up first.</summary>
    static void Gun(GameObject g, Constraction c, bool minigun, float cooldown, float range)
    {
        SetWeapon(c, range, 20, cooldown);
        var (down, turret) = Hinges(g);
        var b = g.AddComponent<BoforsSearchShot>();
        b.HingeDown = down;
        b.HingeTurret = turret;
        b.bullet = bulletPrefab;
        b.Minigun = minigun;
        b.CooldownTime = cooldown;
        b.FireL = Particles("FireL", turret);
        b.FireL.transform.localPosition = new Vector3(-0.2f, 0, 1.2f);
        b.FireR = Particles("FireR", turret);
        b.FireR.transform.localPosition = new Vector3(0.2f, 0, 1.2f);
        b.GilzL = Particles("GilzL", turret);
        b.GilzR = Particles("GilzR", turret);
        b.GilzMinigun = Particles("GilzMinigun", turret);
        b.AudioShot = Sound("AudioShot", g.transform, 0.2f, minigun);
        b.AudioStart = Sound("AudioStart", g.transform);
        b.AudioEnd = Sound("AudioEnd", g.transform);
        b.MinigunAnim = turret.gameObject.AddComponent<Animator>();
        g.GetComponent<HP>().boforsSearchShot = b;
    }

    /// <summary>A launcher (PVOSearchShot): a pool of arrows or rockets on its barrel, fired one by
    /// one and reloaded one by one.</summary>
    static void Launcher(GameObject g, Constraction c, GameObject shot, int count, float cooldownShot, float cooldownReload, float range, float damage)
    {
        SetWeapon(c, range, damage, cooldownShot);
        var (down, turret) = Hinges(g);
        var p = g.AddComponent<PVOSearchShot>();
        p.HingeDown = down;
        p.HingeTurret = turret;
        p.bullet = shot;
        p.CooldownShot = cooldownShot;
        p.CooldownReload = cooldownReload;
        for (int i = 0; i < count; i++)
        {
            var slot = Child("ArrowPull", turret, new Vector3((i % 4 - 1.5f) * 0.25f, i < 4 ? 0.15f : -0.15f, 0.8f));
            slot.transform.localRotation = Quaternion.Euler(0, 90, 0);
            Mesh(slot, shot.name);
            p.ArrowPull.Add(slot.transform);
        }
        p.AudioShot = Sound("AudioShot", g.transform);
        p.AudioReload = Sound("AudioReload", g.transform);
        g.GetComponent<HP>().PVOSearchShot = p;
    }
}
