/*
 * Tracks health for buildings, worker and warrior bees, enemies and the queen, and runs each
 * kind's death sequence. Start sets MaxHp from the inspector or a stat card. A honeycomb cell
 * either hands its health to a parent SotaSpec and removes this component, or gets its own
 * RepairScr. The object is then registered in the matching Waves.Wav list. Damage and heal change
 * hp, show the healthbar for five seconds and switch crash effects by the hp/MaxHp ratio. When hp
 * first reaches zero, Damage unregisters the object, strips its behaviour and starts DestroyTimer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HP : MonoBehaviour
{
    /// <summary>
    /// Start, FixedUpdate and Damage compare type.ToString() with these member names as strings, so
    /// renaming a member silently drops that kind from registration and death handling.
    /// </summary>
    public enum FriendType
    {
        Build,
        Bee,
        Hornet,
        DragonFlyRocket,
        DragonFlyCloud,
        Bomber,
        Queen,
        WarBee
    }
    /// <summary>
    /// Current health. Damage can drive it below zero, while heal only adds when it is above zero
    /// and caps it at MaxHp.
    /// </summary>
    public float hp;
    /// <summary>
    /// One-shot trigger: FixedUpdate clears it and deals DoDamageFloat once.
    /// </summary>
    public bool DoDamage;
    public FriendType type;
    [HideInInspector]public RepairScr Repair;

    public Transform RepairPlace;

    public List<MeshCollider> MeshesToDestroy;
    /// <summary>
    /// Seconds DestroyTimer waits after death before spawning the dust cloud; the object is
    /// destroyed half a second after that.
    /// </summary>
    public float TimeToDead=20;

    public Animator[] Anim;
    public GameObject[] gameObjects;
    public AudioSource[] Audios;
    public GameObject[] NightLight;
    public GameObject CloudsDead;
    public GameObject CloudsFight;
    public GameObject CrushVfx1;
    public GameObject CrushVfx2;
    public GameObject CrushVfx3;
    public List<ParticleSystem> allparticle;
    public float DoDamageFloat=20;
    public ParticleSystem HealVfx;
    [HideInInspector] public bool Dead;
    [HideInInspector] public bool TurretLock;
    public Sota sota;
    /// <summary>
    /// Divisor for the healthbar value and the crash-effect thresholds. Start copies it from hp
    /// when no card is set.
    /// </summary>
    public float MaxHp;
    [HideInInspector] public float BuildTimer;
    [HideInInspector] public bool filled;
    /// <summary>
    /// Claim counter for EnemyAttack targets; a dying hornet decrements it on its AttPos.
    /// </summary>
    public float EnemyCapturedCount;

    /// <summary>
    /// Number of medics healing this object. MedicSearch raises it when it picks this target and
    /// lowers it when it leaves, and NewTarPos skips claimed targets.
    /// </summary>
    public float MedicCapturedCount;

    [Header("Хелсбар")]
    public bool Healthbar;
    public Vector3 HealthbarOffset;
    public Slider healthslider;
    
    [Header("Карточки")]
    public Be BeeCard;
    public Constraction BuildCard;
    [Header("Скрипты пчол")]
    public BeeFly BeeFly;
    public MedicHeal MedicHeal;
    [Header("Скрипты пчол вояк")]
    public DefenderAttack defenderAttack;
    public BeeFlyMelee BeeFlyMelee;
    [Header("Скрипты башен")]
    public PVOSearchShot PVOSearchShot;
    public BalistaSearchShot BalistaSearchShot;
    public C1SearchShot C1SearchShot;
    public K52SearchShot k52SearchShot;
    public BoforsSearchShot boforsSearchShot;
    [Header("Декор пчол вояк")]
    public GameObject Spear;
    public GameObject Haystack;
    [Header("Скрипты заводов")]
    public SotaSpecFactory SotaSpecFactory;
    public Radar Radar;
    [Header("Скрипты врагов")]
    public DragonflySearch dragonflySearch;
    public BomberSearch bomberSearch;
    public EnemySearch enemySearch;
    public List<GameObject> C1Rockets=new List<GameObject>();
    /// <summary>
    /// Bees idling around this object, kept by AddChilling; entries that are gone or belong to
    /// another ChillPosition are purged on each add.
    /// </summary>
    public List<ChillFly> ChillingBees = new List<ChillFly>();
    public float dopSpeed1 = 20;
    public float dopRadius1 = 3;
    public float dopHeight1 = 4;
    /// <summary>
    /// Registers an idling bee and re-spreads the whole crowd with extra orbit speed, radius and
    /// height that grow with crowd size. FlyStep gets an integer 0..6, because the int overload of
    /// Random.Range excludes its upper bound.
    /// </summary>
    public void AddChilling(ChillFly CF)
    {
        ChillingBees.Add(CF);
        CF.FlyStep = Random.Range(0, 7);
        // Stale entries are collected first and removed afterwards, because removing from a List
        // while foreach walks it throws.
        List<ChillFly> DelChillList = new List<ChillFly>();
        foreach (ChillFly ChF1 in ChillingBees)
        {
            if (ChF1 == null) { DelChillList.Add(ChF1); continue; }
            if (ChF1.ChillPosition != this) { DelChillList.Add(ChF1); continue; }
        }
        foreach(ChillFly ChF1 in DelChillList)
        {
            ChillingBees.Remove(ChF1);
        }
        float sp = 0;
        float rad = 0;
        float hig = 0;
        if (ChillingBees.Count>0)
        {
            sp = 0;
            rad = 0;
        }
        // Tiers are checked in rising order and later ones overwrite earlier ones: 0-20 bees get
        // speed 0 and radius 0, 21-60 get 5 and 1, 61-100 get 10 and 2, and over 100 get the dop
        // values plus height. For 75 bees the result is speed 10, radius 2, height 0.
        if (ChillingBees.Count > 20)
        {
            sp = 5;
            rad = 1;
        }
        if (ChillingBees.Count > 60)
        {
            sp = 10;
            rad = 2;
        }
        if (ChillingBees.Count > 100)
        {
            sp = dopSpeed1;
            rad = dopRadius1;
            hig = dopHeight1;
        }
        for (int i1=0;i1< ChillingBees.Count;i1++)
        {
            ChillingBees[i1].DopRadius = rad;
            ChillingBees[i1].DopSpeed = sp;
            // Height goes only to even indices or to bees whose Speed is 120; the others keep
            // their previous DopHeight.
            if (i1 % 2==0 || ChillingBees[i1].Speed==120) { ChillingBees[i1].DopHeight = hig; }
        }
    }
    /// <summary>
    /// Passes the retreat order to each enemy search script assigned here; unassigned ones are
    /// skipped.
    /// </summary>
    public void RetreatEnemy()
    {
        if (dragonflySearch != null) { dragonflySearch.RetreatEnemy(); }
        if (bomberSearch != null) { bomberSearch.RetreatEnemy(); }
        if (enemySearch != null) { enemySearch.RetreatEnemy(); }
    }
    /// <summary>
    /// hp is compared with the old MaxHp before MaxHp is overwritten, so a unit at full health
    /// rises to the new maximum while a damaged one keeps its hp. With MaxHp 50 and card health 80,
    /// hp 50 becomes 80, but hp 30 stays 30.
    /// </summary>
    public void RefreshStatsCard()
    {
        if (type == FriendType.Bee && BeeCard != null)
        {
            if (hp==MaxHp)
            {
                hp = BeeCard.HealthAdd;
            }
            MaxHp = BeeCard.HealthAdd;
            if (BeeFly!= null)
            {
                BeeFly.Speed = BeeCard.SpeedAdd;
            }
            if (MedicHeal != null)
            {
                MedicHeal.HealToSec = BeeCard.HealToSecAdd;
            }
        }
        if (type == FriendType.WarBee && BeeCard != null)
        {
            // Haystack and Spear switch on when the card differs from the current values, so these
            // checks must run before MaxHp and Damage are overwritten.
            if (Haystack != null && MaxHp != BeeCard.HealthAdd) { Haystack.SetActive(true); }
            if (hp == MaxHp)
            {
                hp = BeeCard.HealthAdd;
            }
            MaxHp = BeeCard.HealthAdd;
            if (Spear != null && defenderAttack.Damage != BeeCard.DamageAdd) { Spear.SetActive(true); }
            defenderAttack.Damage = BeeCard.DamageAdd;
            BeeFlyMelee.Speed = BeeCard.SpeedAdd;
        }
        // The card's shooting distance goes to whichever turret script is present; the ballista
        // gets the cooldown and the factory gets the production time.
        if (type == FriendType.Build && BuildCard != null)
        {
            if (hp == MaxHp)
            {
                hp = BuildCard.MaxHPAdd;
            }
            MaxHp = BuildCard.MaxHPAdd;
            if (k52SearchShot!= null)
            {
                k52SearchShot.ShootingDistance = BuildCard.ShootingDistanceMaxAdd;
            }
            if (boforsSearchShot != null)
            {
                boforsSearchShot.ShootingDistance = BuildCard.ShootingDistanceMaxAdd;
            }
            if (PVOSearchShot!= null)
            {
                PVOSearchShot.ShootingDistanceMax = BuildCard.ShootingDistanceMaxAdd;
            }
            if(C1SearchShot != null)
            {
                C1SearchShot.ShootingDistanceMax = BuildCard.ShootingDistanceMaxAdd;
            }
            if (BalistaSearchShot != null)
            {
                BalistaSearchShot.CooldownTime = BuildCard.CooldownTimeAdd;
            }
            if (SotaSpecFactory != null)
            {
                SotaSpecFactory.TimeProd = BuildCard.TimeProdAdd;
            }
        }
    }
    void Start()
    {
        foreach (GameObject go in NightLight)
        {
            Destroy(go);
        }
        // Without any card, the inspector hp becomes the maximum, so the unit starts at full
        // health.
        if (BeeCard == null && BuildCard == null) { MaxHp = hp; }
        RefreshStatsCard();
        // Particles under the first two crash effects are collected so that StopVFX can stop them;
        // CrushVfx3 is not added.
        if (CrushVfx1)
        {
            ParticleSystem[] childParticles = CrushVfx1.GetComponentsInChildren<ParticleSystem>();
            foreach(ParticleSystem ps in childParticles)
            {
                allparticle.Add(ps);
            }
        }
        if (CrushVfx2)
        {
            ParticleSystem[] childParticles = CrushVfx2.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in childParticles)
            {
                allparticle.Add(ps);
            }
        }
        sota = this.GetComponent<Sota>();
        // The healthbar is spawned as a child at HealthbarOffset and stays hidden until Damage or
        // heal shows it.
        if (Healthbar)
        {
            healthslider = Instantiate(Main.Ins.HealthbarPref, transform.position + HealthbarOffset, Quaternion.identity,transform).GetComponentInChildren<Slider>();
            healthslider.gameObject.SetActive(false);
        }
        // A cell whose parent carries a SotaSpec joins that master. The master gets an HP if it
        // lacks one, and the cell is added to Slaves. Its store goes to StorageIn, or to
        // StorageOut if none is set yet. This HP is then destroyed and Start returns, so the cell
        // is never registered in the Waves lists.
        if (sota!=null)
        {
            SotaSpec Master= (sota.transform.parent.GetComponent<SotaSpec>());
            if (Master != null)
            {
                HP MasterHP = Master.GetComponent<HP>();
                if (MasterHP == null) { MasterHP=Master.gameObject.AddComponent<HP>(); }
                sota.hp = MasterHP;
                sota.Master = Master;
                if (!sota.Master.Slaves.Contains(sota))
                {
                    sota.Master.Slaves.Add(sota);
                }
                if (sota.Store!=null)
                {
                    if (sota.Store.get && !sota.Master.StorageIn.Contains(sota.Store))
                    {
                        sota.Master.StorageIn.Add(sota.Store);
                    }
                    if (sota.Store.give && sota.Master.StorageOut==null)
                    {
                        sota.Master.StorageOut = sota.Store;
                    }
                }
                Destroy(this);
                return;
            }
            else
            {
                // A standalone cell keeps its own health and gets a RepairScr added at runtime,
                // seeded with the build state before Serials runs. If the cell carries a SotaSpec,
                // it becomes its own master.
                sota.hp = this;
                Repair = this.gameObject.AddComponent<RepairScr>();
                Repair.BuildTimer = BuildTimer;
                Repair.filled = filled;
                Repair.BuildPlace = RepairPlace;
                Repair.Serials();

                SotaSpec ssp= GetComponent<SotaSpec>();
                if (ssp!=null) { sota.Master = ssp; }
            }
        }
        // The four enemy kinds share AllEnemy, and the queen is a single reference. Damage removes
        // the list entries again on death.
        if (type.ToString() == "Build")
        {
            Waves.Wav.AllBuild.Add(this);
        }
        if (type.ToString() == "Bee")
        {
            Waves.Wav.AllBee.Add(this);
        }
        if (type.ToString() == "WarBee")
        {
            Waves.Wav.AllWarBee.Add(this);
        }
        if (type.ToString() == "Queen")
        {
            Waves.Wav.Queen = this;
        }
        if (type.ToString() == "Hornet" || type.ToString() == "Bomber"
            || type.ToString() == "DragonFlyRocket" || type.ToString() == "DragonFlyCloud")
        {
            Waves.Wav.AllEnemy.Add(this);
        }
    }
    /// <summary>
    /// Seconds a hornet has spent below height 2; each full second there costs 25 hp.
    /// </summary>
    public float FloodDeadTimer;
    public float HealthBarTimer;
    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts physics time
        // like the healthbar timer below.
        if (type.ToString()=="Hornet" && hp>0)
        {
            if (transform.position.y<2)
            {
                FloodDeadTimer += Time.deltaTime;
                if (FloodDeadTimer>1)
                {
                    Damage(25);
                    FloodDeadTimer = 0;
                }
            }
        }
        // Each hit or heal restarts the five-second window, so the bar hides five seconds after
        // the last change.
        if (HealthBarTimer>0)
        {
            HealthBarTimer -= Time.fixedDeltaTime;
            if (HealthBarTimer<=0)
            {
                healthslider.gameObject.SetActive(false);
            }
        }
        if (DoDamage)
        {
            DoDamage = false;
            Damage(DoDamageFloat);
        }
    }

    public void StopVFX()
    {
        foreach (ParticleSystem ps in allparticle)
        {
            ps.Stop();
        }
    }
    /// <summary>
    /// The slider is set before the heal, so it shows the pre-heal ratio. A dead unit gains
    /// nothing. The result is capped at MaxHp, which also stops HealVfx: hp 90 of 100 healed by 20
    /// ends at 100.
    /// </summary>
    public void heal(float heal)
    {
        if (healthslider) { healthslider.gameObject.SetActive(true);HealthBarTimer = 5; healthslider.value = hp / MaxHp; }
        if (hp > 0)
        {
            HealVfx.Play();
            hp += heal;
        }
        if (hp >= MaxHp)
        {
            hp = MaxHp;
            HealVfx.Stop();
        }
    }
    /// <summary>
    /// Applies a hit, refreshes the healthbar, asks RepairScr to repair and escalates crash effects
    /// as the ratio falls. A cell still under construction dies from any hit, because hp is forced
    /// to -1.
    /// </summary>
    public void Damage(float Damage)
    {
        hp -= Damage;
        if (sota && sota.Building) { hp = -1; }
        if (healthslider) { healthslider.gameObject.SetActive(true);HealthBarTimer = 5; healthslider.value = hp / MaxHp; }
        if (Repair)
        {
            Repair.StartRepair();
        }
        // CrushVfx1 turns on at or below 50%, CrushVfx2 at 25% and CrushVfx3 at 5%, and nothing
        // here turns them off. hp 20 of 100 turns on the first two, and a building at 5% swaps
        // both for the third.
        if (hp / MaxHp <= 0.5 && CrushVfx1 != null) CrushVfx1.SetActive(true);
        if (hp / MaxHp <= 0.25 && CrushVfx2 != null) CrushVfx2.SetActive(true);
        if (hp / MaxHp <= 0.05 && CrushVfx3 != null)
        {
            if (type == FriendType.Build)
            {
                if (CrushVfx1 != null) CrushVfx1.SetActive(false);
                if (CrushVfx2 != null) CrushVfx2.SetActive(false);
            }
            CrushVfx3.SetActive(true);
        }
        // A fight cloud is spawned on every hit to a non-building, including hits after death.
        if (type.ToString() != "Build")
        {
            Instantiate(CloudsFight, transform.position, Quaternion.identity);
        }
        // The Dead flag makes death handling run once even when later hits push hp lower, also
        // the hit that Main.DestroySot deals while this death is being handled.
        if (hp <= 0 && !Dead)
        {            
            Dead = true;
            // A dead building becomes falling debris. Mesh colliders are made convex because Unity
            // only simulates convex mesh colliders on a non-kinematic Rigidbody, and the added
            // Rigidbody falls slowly with drag 5. Its sounds are muted, and a turret under player
            // control is released and blocked.
            if (type.ToString() == "Build")
            {
                Waves.Wav.AllBuild.Remove(this);
                foreach (MeshCollider MC in MeshesToDestroy)
                {
                    Destroy(MC);
                }
                foreach (GameObject go in gameObjects) { Destroy(go); }
                MeshCollider[] meshColliders = gameObject.GetComponentsInChildren<MeshCollider>();
                foreach (MeshCollider mc in meshColliders) { mc.convex = true; }
                Rigidbody rb = this.gameObject.AddComponent<Rigidbody>();
                AudioSource[] AudSorce = this.gameObject.GetComponentsInChildren<AudioSource>();
                foreach (AudioSource ads in AudSorce) { ads.volume = 0; }
                TurretFPSControl tfpc = this.gameObject.GetComponentInChildren<TurretFPSControl>();
                if (tfpc && !tfpc.blocked)
                {
                    if (Main.Ins.CurrentTurret == tfpc)
                    {
                        tfpc.LoseControl();
                    }
                    tfpc.blocked = true;
                }
                if (rb != null) { rb.drag = 5; }
                // DestroySot is called only while Main still lists this cell.
                if (Main.Ins.Sots.Contains(GetComponent<Sota>()))
                {
                    Main.Ins.DestroySot(GetComponent<Sota>(), true, true);
                }
                if (sota && sota.Base && sota.Base.Single)
                {
                    sota.Base.Opened = true;
                }
                if (Radar!=null)
                {
                    Radar.DeadRadar();
                }
                StartCoroutine("DestroyTimer");
            }
            // The queen's death ends the run: the end panel opens in its game-over state, music
            // stops, and an achievement is set when Steam is initialised. No destroy coroutine is
            // started here.
            if (type.ToString() == "Queen")
            {
                MainMenuController.Ins.EndPanel.SetActive(true);
                MainMenuController.Ins.EndAnim.SetTrigger("Open");
                MainMenuController.Ins.EndPanelTL.localisedString = "Gameover"; 
                MainMenuController.Ins.EndPanelContinue.SetActive(false);
                SoundManager.SM.GameOverSound.Play();
                SoundManager.SM.MainMusic.Stop();
                #region Steamworks
                if (SteamManager.Initialized)
                {
                    Steamworks.SteamUserStats.RequestCurrentStats();
                    Steamworks.SteamUserStats.SetAchievement("NowwecanapplythisexperienceinanewbattleAchHeader");
                    Steamworks.SteamUserStats.StoreStats();
                }
                #endregion
            }
            // A worker bee is unregistered from stats, Waves and Main. Its building repair effect
            // is hidden, a medic releases its heal target's claim, and the body falls before
            // DestroyTimer removes it.
            if (type.ToString() == "Bee")
            {
                GameStats.Ins.DestroyBee();
                Waves.Wav.AllBee.Remove(this);
                Bee bee = this.GetComponent<Bee>();
                if (bee.Building && bee.Building.RepairVFX)
                {
                    bee.Building.RepairVFX.gameObject.SetActive(false);
                }
                Main.Ins.Bees.Remove(bee);
                if (Anim != null) foreach (Animator an in Anim) { Destroy(an); }
                if (Audios != null) foreach (AudioSource As in Audios) { Destroy(As); }
                if (this.GetComponent<MedicSearch>() != null)
                {
                    if (this.GetComponent<MedicHeal>().AttPos != null)
                    {
                        if (this.GetComponent<MedicHeal>().AttPos.GetComponent<HP>() != null)
                        {
                            this.GetComponent<MedicHeal>().AttPos.GetComponent<HP>().MedicCapturedCount--; HealVfx.Stop();
                        }
                    }
                }
                GetComponent<Rigidbody>().mass = 50;
                GetComponent<Rigidbody>().useGravity = true;
                HealVfx.Stop();
                StartCoroutine("DestroyTimer");
            }
            // A warrior bee loses its movement and combat scripts, then falls and is removed by
            // DestroyTimer.
            if (type.ToString() == "WarBee")
            {
                Waves.Wav.AllWarBee.Remove(this);
                Main.Ins.Bees.Remove(this.GetComponent<Bee>());
                if (Anim != null) foreach (Animator an in Anim) { Destroy(an); }
                if (Audios != null) foreach (AudioSource As in Audios) { Destroy(As); }
                if (this.GetComponent<BeeFlyMelee>() != null) { Destroy(this.GetComponent<BeeFlyMelee>()); }
                if (this.GetComponent<DefenderSearch>() != null) { Destroy(this.GetComponent<DefenderSearch>()); }
                if (this.GetComponent<DefenderAttack>() != null) { Destroy(this.GetComponent<DefenderAttack>()); }              
                GetComponent<Rigidbody>().mass = 50;
                GetComponent<Rigidbody>().useGravity = true;
                HealVfx.Stop();
                StartCoroutine("DestroyTimer");
            }
            if (type.ToString() == "DragonFlyRocket" && dragonflySearch!=null)
            {
                #region Steamworks
                if (dragonflySearch.DragonflyAttack.type==DragonflyAttack.FriendType.Motel && SteamManager.Initialized)
                {
                    Steamworks.SteamUserStats.RequestCurrentStats();
                    Steamworks.SteamUserStats.SetAchievement("StealthbomberAchHeader");
                    Steamworks.SteamUserStats.StoreStats();
                }
                if (dragonflySearch.DragonflyAttack.type == DragonflyAttack.FriendType.Rocket && SteamManager.Initialized)
                {
                    Steamworks.SteamUserStats.RequestCurrentStats();
                    Steamworks.SteamUserStats.SetAchievement("RocketsAchHeader");
                    Steamworks.SteamUserStats.StoreStats();
                }
                #endregion
            }
            // Flying enemies count as kills, leave AllEnemy and fall; bombers also stop their
            // flight script.
            if (type.ToString() == "Bomber" || type.ToString() == "DragonFlyRocket" || type.ToString() == "DragonFlyCloud")
            {
                GameStats.Ins.DestroyEnemie();
                Waves.Wav.AllEnemy.Remove(this);
                if (Anim != null) foreach (Animator an in Anim) { Destroy(an); }
                if (Audios != null) foreach (AudioSource As in Audios) { Destroy(As); }
                GetComponent<Rigidbody>().mass = 50;
                GetComponent<Rigidbody>().useGravity = true;
                if(GetComponent<BeeFlyBomber>()!= null)
                {
                    GetComponent<BeeFlyBomber>().enabled = false;
                }
                StartCoroutine("DestroyTimer");
            }
            // A hornet also counts toward the hornet statistic and releases its claim on its
            // attack target before its scripts are removed or disabled.
            if (type.ToString() == "Hornet")
            {
                GameStats.Ins.DestroyEnemie();
                Waves.Wav.AllEnemy.Remove(this);
                GameStats.Ins.DestroyHornets();
                if (Anim != null) foreach (Animator an in Anim) { Destroy(an); }
                if (Audios != null) foreach (AudioSource As in Audios) { Destroy(As); }
                if (GetComponent<EnemyAttack>().AttPos != null && GetComponent<EnemyAttack>().AttPos.GetComponent<HP>() != null)
                {
                    GetComponent<EnemyAttack>().AttPos.GetComponent<HP>().EnemyCapturedCount--;
                }
                Destroy(GetComponent<EnemyAttack>());
                GetComponent<BeeFlyMelee>().enabled = false;
                GetComponent<EnemySearch>().enabled = false;
                GetComponent<Rigidbody>().mass = 50;
                GetComponent<Rigidbody>().useGravity = true;
                StartCoroutine("DestroyTimer");
            }
            Transform swings = this.transform.Find("Swings");
            if (swings)
            {
                Animator swingsAnim = swings.GetComponent<Animator>();
                if (swingsAnim)
                {
                    Destroy(swingsAnim);
                }
            }
            Dead = true;
        }
    }
    /// <summary>
    /// Waits TimeToDead, drops the dust cloud half a unit below the object, then destroys the
    /// object half a second later. With TimeToDead 20, the object is gone 20.5 s after death.
    /// </summary>
    IEnumerator DestroyTimer()
    {
        yield return new WaitForSeconds(TimeToDead);
        if (CloudsDead != null)
        {
            Instantiate(CloudsDead, this.gameObject.transform.position + (Vector3.up * -0.5f), Quaternion.identity);
        }
        yield return new WaitForSeconds(0.5f);
        Destroy(this.gameObject);
    }
    /// <summary>
    /// Spawns the dust cloud at once, then after half a second shows the game-over canvas and
    /// destroys the object.
    /// </summary>
    IEnumerator DestroyTimerQueen()
    {
        Instantiate(CloudsDead, this.gameObject.transform.position + (Vector3.up*-0.5f), Quaternion.identity);
        
        yield return new WaitForSeconds(0.5f);
        Waves.Wav.GameOverCanvas.SetActive(true);
        Destroy(this.gameObject);
    }
}
