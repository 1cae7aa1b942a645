/*
 * Saves and restores a running game by copying live scene state into the shared SaveData.Ins
 * record, writing it with a BinaryFormatter, then reading it back and rebuilding the scene. onSave
 * fills the record from singletons such as Main.Ins, Waves.Wav and ResearchesMenuOpenClosed.ins
 * and then calls Save. onLoad reads the file, tears down buildings, bees, enemies and folder
 * contents, resets the tracking lists and scalar state, and schedules OnLoadTwo, which spawns
 * prefabs from the records and copies card values back. GetBinaryFormatter gives both directions
 * the same Vector3 and Quaternion surrogates and a SaveDataBinder that limits which types a file
 * may name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

public class SerializationManager : MonoBehaviour
{
    public Animator SaveAnimator;
    /// <summary>
    /// Set by the first instance to run Awake. The static Save reaches the animator through it, so
    /// saving before any Awake has run throws.
    /// </summary>
    public static SerializationManager Ins;
    private void Awake()
    {
        // A later instance leaves Ins pointing to the first one, and it stays in the scene.
        if (Ins != null)
        {
            return;
        }
        Ins = this;
    }
   
    public void onSave(string name)
    {
        // Creates the shared record on first use. Later saves reuse it, and the Sots, Bees and
        // Enemies lists below are replaced with fresh ones each time.
        if (SaveData.Ins == null)
            SaveData.Ins = new SaveData();

        SaveData.Ins.Sots = new List<SotaStruct>();
        SaveData.Ins.Bees = new List<BeeStruct>();
        SaveData.Ins.Enemies = new List<EnemyStruct>();
        // Camera state comes from the camera's parent (local position and rotation) and its
        // grandparent (world position and rotation). OnLoadTwo writes the same transforms back,
        // but it sets the parent's rotation to a fixed angle instead of CamRot.
        SaveData.Ins.CamPos = Camera.main.transform.parent.localPosition;
        SaveData.Ins.CamRot = Camera.main.transform.parent.localRotation;
        SaveData.Ins.PointPos = Camera.main.transform.parent.parent.transform.position;
        SaveData.Ins.PointRot = Camera.main.transform.parent.parent.transform.rotation;
       
        List<Sota> Masters = new List<Sota>();
        // One SotaStruct is written per entry in Main.Ins.Sots, in list order. Position comes from
        // NeUper rather than the transform, while rotation comes from the transform. BuildName is
        // the base card's object name, which OnLoadTwo matches against card.name to pick the
        // prefab.
        foreach (var item in Main.Ins.Sots)
        {

            SotaStruct SotInfo = new SotaStruct(); 
            SotInfo.position = item.NeUper;
            SotInfo.rotation = item.transform.rotation;
            SotInfo.BuildName = item.Base.name;
            SotInfo.tag = item.tag;
           

            if (item.hp != null)
            {
                SotInfo.hp = item.hp.hp;

                // Repair progress is saved only when the HP has a Repair object. Otherwise
                // repairTimer and repairFilled keep their defaults, and load still writes those
                // defaults into the new HP.
                if (item.hp.Repair) 
                {
                 SotInfo.repairTimer = item.hp.Repair.BuildTimer;
                  SotInfo.repairFilled = item.hp.Repair.filled;
                }
               
            }

           
            // These Store values are overwritten below by the Master's StorageOut when the Sota is
            // its own Master and has a StorageOut.
            if(item.Store!=null)
            {
                SotInfo.StorageOutFill = item.Store.current;
                SotInfo.type = item.Store.type;
            }
          

            if (item.Master != null)
            {
                // Build, production and storage state is saved only for a Sota that is its own
                // Master, so each master's data appears once. Other records carry only position,
                // rotation, tag, hp and Store, and their StorageIn lists stay null.
                if(item.Master == item)
                {
                    SotInfo.stop = item.Master.Stop;
                    if (item.Master.Building != null)
                    {
                        SotInfo.Building = item.Master.Building;
                        // timer is shared between two sources: a Factory on the same master
                        // overwrites this building timer just below. On load, the value goes to
                        // whichever of the two the record's Building field selects.
                        SotInfo.timer = item.Master.Building.buildingObject.BuildTimer;
                        SotInfo.filled =item.Master.Building.buildingObject.filled;
                    }
                    if (item.Master.Prodaction != null)
                    {
                        SotInfo.queue = item.Master.Prodaction.Queue;
                        SotInfo.PrepObject = item.Master.Prodaction.PrepObject;
                     

                    }
                    if (item.Master.Factory != null)
                    {
                        SotInfo.timer = item.Master.Factory.timer;
                        SotInfo.working = item.Master.Factory.working;
                        SotInfo.waiting = item.Master.Factory.waiting;
                        SotInfo.timeProd =item.Master.Factory.TimeProd;

                    }
                    if (item.Master.labProdaction != null)
                    {
                        SotInfo.lab = true;
                        SotInfo.taskanie = item.Master.labProdaction.ResTaskanie;
                        SotInfo.waitforRes = item.Master.labProdaction.WaitForResearch;
                    }
                    if(item.Master.StorageOut!=null)
                    {
                        SotInfo.StorageOutFill = item.Master.StorageOut.current;
                        SotInfo.type = item.Master.StorageOut.type;
                    }
                    // These three lists run in parallel, with one entry per StorageIn slot in
                    // order. OnLoadTwo reads them back by the same index.
                    SotInfo.StorageInFill = new List<float>();
                    SotInfo.types = new List<Main.StoreType>();
                    SotInfo.StorageInFilled = new List<bool>();
                    foreach (var storage in  item.Master.StorageIn)
                    {
                        SotInfo.StorageInFill.Add(storage.current);
                        SotInfo.types.Add(storage.type);
                        SotInfo.StorageInFilled.Add(storage.Filled);
                    }
                    Masters.Add(item.Master);
                }
            }
            SaveData.Ins.Sots.Add(SotInfo);
          
        }
        // Each bee saves its kind through Base.Name and its resource type as an int. Its dig
        // target is saved as an index into Main.Ins.DigPoints, written only while Diggering is
        // true, so load can look up the point object at that position.
        foreach (var item in Main.Ins.Bees)
        {
            BeeStruct BeeInfo = new BeeStruct();
            BeeInfo.position = item.transform.position;
            BeeInfo.rotation = item.transform.rotation;
            BeeInfo.BeeName = item.Base.Name;
            BeeInfo.hp = item.hp.hp;
            BeeInfo.current = item.buffer;
            BeeInfo.Diggering = item.Diggering;
            BeeInfo.ResType = (int)item.ResType;
            if (BeeInfo.Diggering == true)
                BeeInfo.DigPoint = Main.Ins.DigPoints.IndexOf(item.Dig);
            SaveData.Ins.Bees.Add(BeeInfo);
        }

        // Every enemy is saved with its type, but OnLoadTwo recreates only Hornet and
        // DragonFlyRocket records.
        foreach (var item in Waves.Wav.AllEnemy)
        {
            EnemyStruct EnemyInfo = new EnemyStruct();

            EnemyInfo.position = item.transform.position;
            EnemyInfo.rotation = item.transform.rotation;
            EnemyInfo.hp = item.hp;
            EnemyInfo.type = item.type;
            SaveData.Ins.Enemies.Add(EnemyInfo);
        }

        // Card records hold the current *Add values, which are the working copies MakeCards resets
        // from the base fields. On load they are matched back by the card's object name.
        foreach (var item in Main.Ins.Constractions)
        {
            ConstructionCard CardInfo = new ConstructionCard();
            CardInfo.opened = item.Opened;
            CardInfo.CName = item.name;
            CardInfo.maxBuffer = item.maxBufferAdd;
            CardInfo.MaxHP = item.MaxHPAdd;
            CardInfo.RepairTime = item.RepairTimeAdd;
            CardInfo.ResourcesBuild = item.ResourcesBuildAdd;
            CardInfo.ResourcesProd = item.ResourcesProdAdd;
            CardInfo.TimeBuild = item.TimeBuildAdd;
            CardInfo.TimeProd = item.TimeProdAdd;
            CardInfo.Damage = item.DamageAdd;
            CardInfo.ShootingDistanceMax = item.ShootingDistanceMaxAdd;
            CardInfo.CooldownTime = item.CooldownTimeAdd;
            SaveData.Ins.ConstructionCards.Add(CardInfo);
        }

        foreach (var item in Main.Ins.Bes)
        {
            BeeCard CardInfo = new BeeCard();
            CardInfo.opened = item.Opened;
            CardInfo.CName = item.name;
            CardInfo.maxBuffer = item.maxBufferAdd;
            CardInfo.Health = item.HealthAdd;
            CardInfo.Cost = item.CostAdd;
            CardInfo.Speed = item.SpeedAdd;
            CardInfo.TimeToDo = item.TimeToDoAdd;
            CardInfo.Damage = item.DamageAdd;
            CardInfo.HealToSec = item.HealToSecAdd;
            CardInfo.BuildSpeed= item.BuildSpeedAdd;
            SaveData.Ins.BeeCards.Add(CardInfo);
        }

        // The research stage is stored as the int value of Stage and cast back to
        // ResearchesCards.CardStage on load.
        foreach (var item in Main.Ins.Researches)
        {
            ResCard CardInfo = new ResCard();
            CardInfo.status = (int)item.Stage;
            CardInfo.CName = item.name;
            CardInfo.remTime = item.RemainingTime;
            SaveData.Ins.ResCards.Add(CardInfo);
        }

        // These are round-wide values from several singletons. onLoad restores most of them at
        // once, and OnLoadTwo restores the queen's health, max hp, chosen endings and research
        // counts.
        SaveData.Ins.Waves = Waves.Wav.WavesNumber;
        SaveData.Ins.MinToWave = Waves.Wav.Min;
        SaveData.Ins.SecToWave = Waves.Wav.Sec;
        SaveData.Ins.QueenHealthCurrent = Waves.Wav.Queen.hp;
        SaveData.Ins.ChosenMilitaryEnding = ResearchesMenuOpenClosed.ins.ChosenMilitaryEnding;
        SaveData.Ins.ChosenBeeEnding = ResearchesMenuOpenClosed.ins.ChosenBeeEnding;
        SaveData.Ins.ChosenConstractionEnding = ResearchesMenuOpenClosed.ins.ChosenConstractionEnding;
        SaveData.Ins.CountResearchMilitary = ResearchesMenuOpenClosed.ins.CountResearchMilitary;
        SaveData.Ins.CountResearchBee = ResearchesMenuOpenClosed.ins.CountResearchBee;
        SaveData.Ins.CountResearchConstraction = ResearchesMenuOpenClosed.ins.CountResearchConstraction;
        SaveData.Ins.QueenMaxHp = Waves.Wav.Queen.MaxHp;
        SaveData.Ins.BellOpen = OpenResearchButton.ins.OpenBell ;
        SaveData.Ins.NewEpoch = Main.Ins.NewEpoch;
        SaveData.Ins.GameSpeed = Main.Ins.GameSpeed;
        SaveData.Ins.OpenHornetButton1 = OpenResearchButton.ins.OpenHornetButton1;
        SaveData.Ins.OpenHornetButton2 = OpenResearchButton.ins.OpenHornetButton2;
        SaveData.Ins.OpenLVL2ResearchButtons = OpenResearchButton.ins.OpenLVL2ResearchButtons;
        SaveData.Ins.OpenLVL3ResearchButtons = OpenResearchButton.ins.OpenLVL3ResearchButtons;
        SaveData.Ins.OpenTheEndResearchButtons = OpenResearchButton.ins.OpenTheEndResearchButtons;
        SaveData.Ins.OpenRetreatEnemyButton = OpenResearchButton.ins.OpenRetreatEnemyButton;

        SaveData.Ins.CooldownEgg = King.ins.cooldownegg;
        SaveData.Ins.DestroyedHornets = GameStats.Ins.DestroyedHornets;
        SaveData.Ins.DestroyedBees = GameStats.Ins.DestroyedBees ;
        SaveData.Ins.DestroyedEnemies = GameStats.Ins.DestroyedEnemies;
        SaveData.Ins.DestroyedMotels =GameStats.Ins.DestroyedMotels;
        SaveData.Ins.DestroyedDragonFlies =GameStats.Ins.DestroyedDragonFlies;
        SaveData.Ins.CallOfPeacefulHornetsSec = CallOfPeacefulHornets.Ins.Sec;
        SaveData.Ins.CallOfPeacefulHornetsMin = CallOfPeacefulHornets.Ins.Min;



        // Save appends ".save" to the name. So onSave("GameSave") writes saves/GameSave.save,
        // which onLoad must then be given as "GameSave.save".
        Save(name, SaveData.Ins);

    }
    void Dar()
    {
    }
    /// <summary>
    /// Resets every construction card, bee card and research to its starting values by copying each
    /// base field into its *Add counterpart and Stage from StartStage. onLoad schedules it at 0.3
    /// seconds, for the start save only. That is after OnLoadTwo at 0.05 seconds, so these defaults
    /// replace any card values read from that file.
    /// </summary>
    public void MakeCards()
    {
        foreach (var item in Main.Ins.Constractions)
        {
            item.Opened = item.OpenedFromStart;
            item.TimeBuildAdd = item.TimeBuild;
            item.RepairTimeAdd = item.RepairTime;
            item.ResourcesBuildAdd = item.ResourcesBuild;
            item.ResourcesProdAdd = item.ResourcesProd;
            item.MaxHPAdd = item.MaxHP;
            item.maxBufferAdd = item.maxBuffer;
            item.CountProdAdd = item.CountProd;
            item.TimeProdAdd = item.TimeProd;
            item.DamageAdd = item.Damage;
            item.ShootingDistanceMaxAdd = item.ShootingDistanceMax;
            item.CooldownTimeAdd = item.CooldownTime;

        }
        foreach (var item in Main.Ins.Bes)
        {
            item.Opened =item.OpenedFromStart;
            item.CostAdd =item.Cost;
            item.HealthAdd = item.Health;
            item.SpeedAdd = item.Speed;
            item.DamageAdd = item.Damage;
            item.maxBufferAdd = item.maxBuffer;
            item.TimeToDoAdd = item.TimeToDo;
            item.HealToSecAdd = item.HealToSec;
            item.BuildSpeedAdd = item.BuildSpeed;
        }
        foreach (var item in Main.Ins.Researches)
        {
            item.Stage = item.StartStage;
        }
        
    }
    /// <summary>
    /// path is a file name inside the saves folder with its extension, unlike the bare name Save
    /// takes. This method clears the scene and restores scalar state, and OnLoadTwo spawns the
    /// saved objects afterwards.
    /// </summary>
    public void onLoad(string path, bool preapare)
    {
        // Read before anything is torn down: a missing or unreadable file leaves the game as it is.
        SaveData.Ins = Load(Application.persistentDataPath + "/saves/" + path) as SaveData;
        if (SaveData.Ins == null)
            return;
        // Loading the start save schedules MakeCards. Unless preapare is true, it also deletes
        // saves/GameSave.save.
        if (path == "StartSave.save")
        {
            Invoke("Dar", 0.2f);
            Invoke("MakeCards", 0.3f);
            string DeletePath = Path.Combine(Application.persistentDataPath, "saves/GameSave.save");
            if (File.Exists(DeletePath) && preapare == false)
            {
                File.Delete(DeletePath);
            }
        }
        // A turret under player control is released before the scene is cleared.
        if (Main.Ins.CurrentTurret)
        {
            Main.Ins.CurrentTurret.LoseControlWithoutSound();
        }

       
       
        GameMenuController.Ins.RubberChange(2);
        TabGroup.Ins.ResetTabs();
        ToolTip.T.gameObject.SetActive(false);
        TabGroup.Ins.Deselect();

        CameraController.Ins.isScrolling = false;
        // Destroy takes effect only at the end of the frame, so these objects and the lists
        // holding them can still be read for the rest of this method.
        foreach (Sota item in Main.Ins.Sots)
        {
            if (item != null)
                Destroy(item.gameObject);
        }
        foreach (Bee item in Main.Ins.Bees)
        {
            if (item != null)
                Destroy(item.gameObject);
        }


        foreach (GameObject item in Main.Ins.Slots)
        {
            if (item != null)
                Destroy(item);
        }
        foreach (HP item in Waves.Wav.AllEnemy)
        {
            
                Destroy(item.gameObject);
        }
        // GetComponentsInChildren includes the folder's own Transform. The check keeps each folder
        // object and destroys only what lies under it, at any depth.
        foreach (Transform f in Main.Ins.ShotFolder.GetComponentsInChildren<Transform>()) 
        {
            if (f.gameObject != Main.Ins.ShotFolder)
                Destroy(f.gameObject);
        }
        foreach (Transform f in Main.Ins.BeeFolder.GetComponentsInChildren<Transform>())
        {
            if (f.gameObject != Main.Ins.BeeFolder)
                Destroy(f.gameObject);
        }
        foreach (Transform f in Main.Ins.BuildingFolder.GetComponentsInChildren<Transform>())
        {
            if (f.gameObject != Main.Ins.BuildingFolder)
                Destroy(f.gameObject);
        }
        foreach (Transform f in Main.Ins.SotaFolder.GetComponentsInChildren<Transform>())
        {
            if (f.gameObject != Main.Ins.SotaFolder)
                Destroy(f.gameObject);
        }
        foreach (Transform f in Waves.Wav.EnemieFolder.gameObject.GetComponentsInChildren<Transform>())
        {
            if (f.gameObject != Waves.Wav.EnemieFolder.gameObject)
                Destroy(f.gameObject);
        }

        // The queen is replaced by a new KingPref instance at KingPos under BeeFolder. It is
        // created after that folder was cleared above, so the clearing loop does not remove it.
        // Its saved health and max hp are applied later, in OnLoadTwo.
        Destroy(Waves.Wav.Queen.gameObject);
        Waves.Wav.Queen = Instantiate(Main.Ins.KingPref, Main.Ins.KingPos.position ,Main.Ins.KingPref.transform.rotation ,Main.Ins.BeeFolder.transform).GetComponent <HP>();


        GameMenuController.Ins.ChangeSlots(2);
        GameMenuController.Ins.ChangeAlarm(2);
        GameMenuController.Ins.RubberChange(2);

        // The tracking lists are replaced with new empty lists rather than cleared, so any code
        // still holding a reference to an old list keeps its old contents.
        Main.Ins.Bees = new List<Bee>();
        Main.Ins.Sots = new List<Sota>();
        Main.Ins.RealSots = new List<Sota>();
        Main.Ins.Storages =new List<SotaStorage>();
        Main.Ins.Slots = new List<GameObject>();
        Main.Ins.BuildProcces = new List<BuildingObject>();
        Waves.Wav.AllBee = new List<HP>();
        Waves.Wav.AllWarBee = new List<HP>();
        Waves.Wav.AllBuild = new List<HP>();
        Waves.Wav.AllEnemy = new List<HP>();
        Waves.Wav.StopSpawn();


        Waves.Wav.Min = SaveData.Ins.MinToWave;
        Waves.Wav.Sec = SaveData.Ins.SecToWave;
        Waves.Wav.WavesNumber = SaveData.Ins.Waves;
        OpenResearchButton.ins.OpenBell = SaveData.Ins.BellOpen;
        Main.Ins.NewEpoch = SaveData.Ins.NewEpoch;
        Main.Ins.GameSpeed = SaveData.Ins.GameSpeed;
        OpenResearchButton.ins.OpenHornetButton1 = SaveData.Ins.OpenHornetButton1;
        OpenResearchButton.ins.OpenHornetButton2 = SaveData.Ins.OpenHornetButton2;
        OpenResearchButton.ins.OpenLVL2ResearchButtons = SaveData.Ins.OpenLVL2ResearchButtons;
        OpenResearchButton.ins.OpenLVL3ResearchButtons = SaveData.Ins.OpenLVL3ResearchButtons;
        CallOfPeacefulHornets.Ins.Sec = SaveData.Ins.CallOfPeacefulHornetsSec;
        CallOfPeacefulHornets.Ins.Min = SaveData.Ins.CallOfPeacefulHornetsMin;

        // Level 1 research is always opened, and levels 2 and 3 only when the save had them open.
        // OpenButton runs after every button flag, including the two just below, has been set.
        ResearchesMenuOpenClosed.ins.OpenLvl1();
        if (SaveData.Ins.OpenLVL2ResearchButtons == true)
            ResearchesMenuOpenClosed.ins.OpenLvl2();
        if (SaveData.Ins.OpenLVL3ResearchButtons == true)
            ResearchesMenuOpenClosed.ins.OpenLvl3();
        OpenResearchButton.ins.OpenTheEndResearchButtons = SaveData.Ins.OpenTheEndResearchButtons;
        OpenResearchButton.ins.OpenRetreatEnemyButton = SaveData.Ins.OpenRetreatEnemyButton;

        OpenResearchButton.ins.OpenButton();

        King.ins.cooldownegg = SaveData.Ins.CooldownEgg;

        // The building look follows the NewEpoch flag restored above: Lvl3Sota when it is set,
        // DefoultSota otherwise.
        if (Main.Ins.NewEpoch)
            PaintSots.Ins.Lvl3Sota();
        else
            PaintSots.Ins.DefoultSota();


        GameStats.Ins.DestroyedHornets = SaveData.Ins.DestroyedHornets;
        GameStats.Ins.DestroyedMotels = SaveData.Ins.DestroyedMotels;
        GameStats.Ins.DestroyedDragonFlies = SaveData.Ins.DestroyedDragonFlies;
        GameStats.Ins.DestroyedEnemies = SaveData.Ins.DestroyedEnemies;
        GameStats.Ins.DestroyedBees = SaveData.Ins.DestroyedBees;
        // OnLoadTwo runs 0.05 seconds of scaled game time later, on a later frame, after the
        // Destroy calls above have taken effect.
        Invoke("OnLoadTwo", 0.05f);
    }
    /// <summary>
    /// Reads SaveData.Ins as onLoad left it, so it relies on onLoad having loaded a record first.
    /// </summary>
    public void OnLoadTwo()
    {
        Waves.Wav.Queen.hp = SaveData.Ins.QueenHealthCurrent;
        ResearchesMenuOpenClosed.ins.ChosenMilitaryEnding = SaveData.Ins.ChosenMilitaryEnding;
        ResearchesMenuOpenClosed.ins.ChosenBeeEnding = SaveData.Ins.ChosenBeeEnding ;
        ResearchesMenuOpenClosed.ins.ChosenConstractionEnding = SaveData.Ins.ChosenConstractionEnding;
        ResearchesMenuOpenClosed.ins.CountResearchMilitary = SaveData.Ins.CountResearchMilitary;
        ResearchesMenuOpenClosed.ins.CountResearchBee = SaveData.Ins.CountResearchBee;
        ResearchesMenuOpenClosed.ins.CountResearchConstraction = SaveData.Ins.CountResearchConstraction;
        ResearchesMenuOpenClosed.ins.UpdateCount();
        Waves.Wav.Queen.MaxHp = SaveData.Ins.QueenMaxHp;

        Camera.main.transform.parent.localPosition = SaveData.Ins.CamPos;
        // CamRot is not read back here. The parent's local rotation is set to a 45 degree pitch,
        // while the grandparent gets its saved world position and rotation.
        Camera.main.transform.parent.localRotation = Quaternion.Euler(45,0,0);
        Camera.main.transform.parent.parent.transform.position = SaveData.Ins.PointPos;
        Camera.main.transform.parent.parent.transform.rotation = SaveData.Ins.PointRot;

        GameMenuController.Ins.UpdateGameSpeed();

        // For each saved record, every construction card is scanned. A record whose BuildName
        // matches no card is skipped, and one that matches several cards is spawned once per
        // match.
        foreach (var item in SaveData.Ins.Sots)
        {
            foreach (var card in Main.Ins.Constractions)
            {
                if (card.name == item.BuildName)
                {
                      
                    Sota Master = null;
                    // Records saved with Building set spawn BuildPref and get the saved build
                    // timer and fill. All others spawn FinalPref and restore whichever of Factory,
                    // LabProdaction and SotaSpecProdaction that prefab carries.
                    if (item.Building)
                    {
                        Master = Instantiate(card.BuildPref, item.position, item.rotation, Main.Ins.BuildingFolder.transform).GetComponent<Sota>();
                        Master.Building = Master.GetComponent<BuildingScr>();
                        Master.Building.BuildTimer = item.timer;
                        Master.Building.filled = item.filled;
                    }
                    else
                    {
                        Master = Instantiate(card.FinalPref, item.position, item.rotation, Main.Ins.BuildingFolder.transform).GetComponent<Sota>();
                        Master.Factory = Master.GetComponent <SotaSpecFactory>();


                        if (Master.Factory != null)
                        {
                            Master.Factory.timer = item.timer;
                            Master.Factory.working = item.working;
                            Master.Factory.waiting = item.waiting ;
                            Master.Factory.TimeProd = item.timeProd;
                        }
                        Master.labProdaction = Master.GetComponent<LabProdaction>();
                        if (Master.labProdaction != null)
                        {
                            Master.labProdaction.ResTaskanie = item.taskanie ;
                            Master.labProdaction.WaitForResearch = item.waitforRes;
                        }
                        Master.Prodaction = Master.GetComponent<SotaSpecProdaction>();
                        if (Master.Prodaction != null)
                        {      
                            Master.Prodaction.PrepObject = item.PrepObject;
                            Master.Prodaction.Queue = item.queue;
                        }
                    }
                    Master.tag = item.tag;
                    // Store and Master here are fields of the new instance, not set in this loop.
                    // Store and StorageOut both receive the same StorageOutFill and type, matching
                    // how onSave wrote them.
                    if (Master.Store != null)
                    {
                        Master.Store.type = item.type;
                        Master.Store.current = item.StorageOutFill;
                    }
                    if (Master.Master != null)
                    {
                        Master.Master.Stop = item.stop;
                        if (Master.Master.StorageOut != null)
                        {
                            Master.Master.StorageOut.current = item.StorageOutFill;
                            Master.Master.StorageOut.type = item.type;
                        }
                        // Indexes the saved parallel lists in the new prefab's StorageIn order, so
                        // each list needs at least as many entries as there are slots. Those lists
                        // are written only for records whose Sota was its own Master.
                        for (int i = 0; i < Master.Master.StorageIn.Count; i++)
                        {
                            Master.Master.StorageIn[i].current = item.StorageInFill[i];
                            Master.Master.StorageIn[i].filled = item.StorageInFilled[i];
                            Master.Master.StorageIn[i].type = item.types[i];
                        }
                    }

                    // HP is read from the component on the new instance. The repair timer and fill
                    // are written even when the save had no Repair, and in that case they are the
                    // struct defaults.
                    var SotaHp = Master.GetComponent<HP>();
                    if (SotaHp)
                    {
                        Master.hp = SotaHp;
                        Master.hp.hp = item.hp;
                        Master.hp.BuildTimer = item.repairTimer;
                        Master.hp.filled = item.repairFilled;
                      

                    }

                }

            }
        }


        foreach (var item in SaveData.Ins.Bees)
        {
            foreach (var card in Main.Ins.Bes)
            {
                // Bees match on card.Name, the value saved from Base.Name, while bee cards further
                // down match on the object name.
                if (card.Name == item.BeeName)
                {
                    Bee NewBee = Instantiate(card.Prefab, item.position, item.rotation, Main.Ins.BeeFolder.transform).GetComponent<Bee>();
                    if (NewBee.hp == null)
                        NewBee.hp = NewBee.GetComponent<HP>();
                    NewBee.hp.hp = item.hp;
                 
                    NewBee.buffer = item.current;
                    NewBee.ResType = (Main.StoreType) item.ResType;
                    NewBee.Diggering = item.Diggering;
                    // DigPoint is the index saved from Main.Ins.DigPoints, so it names the same
                    // point only if that list has the same order now as when the game was saved.
                    if (NewBee.Diggering == true)
                        NewBee.Dig = Main.Ins.DigPoints[item.DigPoint];
                }
            }
        }
        // Enemy types other than Hornet and DragonFlyRocket are dropped. Each recreated enemy gets
        // back only its position, rotation and hp.
        foreach (EnemyStruct item in SaveData.Ins.Enemies)
        {
            if (item.type == HP.FriendType.Hornet)
            {
                HP Enemy = Instantiate(Waves.Wav.Hornet, item.position, item.rotation, Waves.Wav.EnemieFolder.transform).GetComponent<HP>();
                Enemy.hp = item.hp;
            }
            if (item.type == HP.FriendType.DragonFlyRocket)
            {
                HP Enemy = Instantiate(Waves.Wav.DragonFlyRocket, item.position, item.rotation, Waves.Wav.EnemieFolder.transform).GetComponent<HP>();
                Enemy.hp = item.hp;
            }
        }
        // Card values are copied back by name into the existing card objects. A saved card that
        // matches no card object is ignored.
        foreach (var item in SaveData.Ins.ConstructionCards)
        {
            foreach (var card in Main.Ins.Constractions)
            {
                if (card.name == item.CName)
                {
                    card.Opened = item.opened;
                    card.maxBufferAdd = item.maxBuffer;
                    card.MaxHPAdd = item.MaxHP;
                    card.RepairTimeAdd = item.RepairTime;
                    card.ResourcesBuildAdd = item.ResourcesBuild;
                    card.ResourcesProdAdd = item.ResourcesProd;
                    card.TimeBuildAdd = item.TimeBuild;
                    card.TimeProdAdd = item.TimeProd;
                    card.DamageAdd = item.Damage;
                    card.ShootingDistanceMaxAdd = item.ShootingDistanceMax;
                    card.CooldownTimeAdd = item.CooldownTime;
                }

            }
        }
        foreach (var item in SaveData.Ins.BeeCards)
        {
            foreach (var card in Main.Ins.Bes)
            {
                if (card.name == item.CName)
                {
                    card.Opened = item.opened;
                    card.CostAdd = item.Cost;
                    card.DamageAdd = item.Damage;
                    card.HealthAdd = item.Health;
                    card.maxBufferAdd = item.maxBuffer;
                    card.SpeedAdd = item.Speed;
                    card.TimeToDoAdd = item.TimeToDo;
                    card.HealToSecAdd = item.HealToSec;
                    card.BuildSpeedAdd = item.BuildSpeed;
                 }

            }
        }

        foreach (var item in SaveData.Ins.ResCards)
        {
            foreach (var card in Main.Ins.Researches)
            {
                if (card.name == item.CName)
                {
                    card.Stage = (ResearchesCards.CardStage)item.status;
                    card.RemainingTime = item.remTime;
                    
                }

            }
        }
        // Runs only after every card and research value has been restored.
        foreach (var item in CardsPull.ins.CcPul)
        {
            item.Load();
        }
        CardsPull.ins.CheckReserches();
    }
    /// <summary>
    /// Overwrites any file with that name and creates the saves folder if it is missing. It returns
    /// true whenever it finishes; an exception from the file system or the formatter reaches the
    /// caller instead.
    /// </summary>
    public static bool Save(string saveName, object saveData)
    {
        BinaryFormatter formatter = GetBinaryFormatter();
       
        

        if (!Directory.Exists(Application.persistentDataPath + "/saves"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/saves");
        }

        string path = Application.persistentDataPath + "/saves/" + saveName + ".save";
        Debug.Log("Save:  " + path);
        FileStream file = File.Create(path);

        formatter.Serialize(file, saveData);
        file.Close();
        // Plays the save feedback through the singleton, which is why Ins must already be set even
        // though this method is static.
        Ins.SaveAnimator.SetTrigger("SaveLoad");
        return true;
        
    }

    /// <summary>
    /// Takes a full path. Returns null for a missing file or for any failure while deserializing,
    /// including a type refused by SaveDataBinder. onLoad's cast also turns any root object that is
    /// not SaveData into null.
    /// </summary>
    public static object Load(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }
        Debug.Log("Load:  " + path);
        BinaryFormatter formatter = GetBinaryFormatter();
        FileStream file = File.Open(path, FileMode.Open);

        try
        {
            object save = formatter.Deserialize(file);
            file.Close();
            return save;
        }
        catch
        {
            Debug.LogErrorFormat("Failed to load file at {0}", path);
            file.Close();
            return null;
        }
    }
    /// <summary>
    /// A new formatter is built on each call with the same setup, so Save and Load agree on how
    /// Vector3 and Quaternion are written and which types may be read.
    /// </summary>
    public static BinaryFormatter GetBinaryFormatter()
    {
        BinaryFormatter formatter = new BinaryFormatter();

        SurrogateSelector selector = new SurrogateSelector();

        Vector3SerializationSurrogate vector3Surrogate = new Vector3SerializationSurrogate();
        QuaternionSerializationSurrogate qsSurrogate = new QuaternionSerializationSurrogate();

        // The surrogates apply in every streaming context, so a Vector3 or Quaternion anywhere in
        // the saved graph, such as SotaStruct.position, goes through them.
        selector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), vector3Surrogate);
        selector.AddSurrogate(typeof(Quaternion), new StreamingContext(StreamingContextStates.All), qsSurrogate);

        formatter.SurrogateSelector = selector;
        formatter.Binder = new SaveDataBinder();

        return formatter;
    }
   
}


/// <summary>
/// Lets a save name only its own types: SaveData, the records and enums it holds, their lists and
/// the vectors the surrogates read. Any other type throws, so such a file fails to load like a
/// broken one. Names are compared without their assembly parts, and nothing else is looked up.
/// </summary>
public class SaveDataBinder : SerializationBinder
{
    /// <summary>
    /// Generic lists are listed in exact closed form, so a list of any other element type is
    /// refused.
    /// </summary>
    static readonly System.Type[] Allowed =
    {
        typeof(SaveData), typeof(SotaStruct), typeof(BeeStruct), typeof(EnemyStruct), typeof(ConstructionCard), typeof(BeeCard), typeof(ResCard), typeof(Res),
        typeof(Vector3), typeof(Quaternion), typeof(Main.StoreType), typeof(HP.FriendType),
        typeof(List<SotaStruct>), typeof(List<BeeStruct>), typeof(List<EnemyStruct>), typeof(List<ConstructionCard>), typeof(List<BeeCard>), typeof(List<ResCard>), typeof(List<Res>),
        typeof(List<int>), typeof(List<float>), typeof(List<bool>), typeof(List<Main.StoreType>)
    };

    public override System.Type BindToType(string assemblyName, string typeName)
    {
        // assemblyName is not used; only the type name decides the match.
        string name = WithoutAssemblies(typeName);
        foreach (System.Type type in Allowed)
        {
            if (WithoutAssemblies(type.FullName) == name)
                return type;
        }
        // Thrown from inside Deserialize, where Load catches it, logs and returns null.
        throw new SerializationException("A save may not hold " + typeName);
    }

    static string WithoutAssemblies(string typeName)
    {
        // Removes each comma together with the text after it up to the next bracket. For example,
        // "System.Collections.Generic.List`1[[SotaStruct, A, B]]" becomes
        // "System.Collections.Generic.List`1[[SotaStruct]]", which is the same result this
        // stripping gives for typeof(List<SotaStruct>).FullName.
        return System.Text.RegularExpressions.Regex.Replace(typeName, @",[^\[\]]*", "");
    }
}

/// <summary>
/// Stores a Vector3 as three floats named x, y and z, and rebuilds it from those three names when
/// reading.
/// </summary>
public class Vector3SerializationSurrogate : ISerializationSurrogate
{

    // Method called to serialize a Vector3 object
    public void GetObjectData(System.Object obj,
       SerializationInfo info, StreamingContext context)
    {

        Vector3 v3 = (Vector3)obj;
        info.AddValue("x", v3.x);
        info.AddValue("y", v3.y);
        info.AddValue("z", v3.z);
    }

    // Method called to deserialize a Vector3 object
    public System.Object SetObjectData(System.Object obj,
       SerializationInfo info, StreamingContext context,
       ISurrogateSelector selector)
    {
        // obj arrives boxed, and unboxing makes a copy. The fields are set on that copy, and the
        // returned new box is the value the formatter keeps.
        Vector3 v3 = (Vector3)obj;
        v3.x = (float)info.GetValue("x", typeof(float));
        v3.y = (float)info.GetValue("y", typeof(float));
        v3.z = (float)info.GetValue("z", typeof(float));
        obj = v3;
        return obj;
    }
}
