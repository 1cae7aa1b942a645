/*
 * The Main component is the hub of a hive built from hexagonal cells. It keeps the lists of cells,
 * bees, storages and construction sites and drives build placement. Update refreshes the counters
 * and, on the first frame, loads either the start save or the game save. It also moves the
 * placement ghost and runs a deferred rebuild of cell neighbours whenever iteration is set. Build
 * places ghosts, cells and finished buildings. Removing a cell goes through DestroySot and then
 * MiddleCheck, which destroys every group of cells that can no longer reach a Throne-tagged cell.
 * The Find methods scan Storages and choose a store for a bee by a fixed order of preference.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.IO;
using Cinemachine;
using TMPro;
using Steamworks;

public class Main : MonoBehaviour
{
    [Header("Читы")]
    public bool Cheats = true;

    [Header("Кирилины переменые")]
    public bool MakeNewStartSave;

    [HideInInspector]
    public bool MomentalBuilding;

    /// <summary>
    /// Probe transforms used by Check. Zero is moved to the cell's NeUper point and One is turned
    /// in 60 degree steps. After each turn, Check reads the world positions of One, Three and Four,
    /// so their placement in the scene decides where neighbours and new slots are looked for.
    /// </summary>
    public Transform Zero;
    public Transform One;
    public Transform Two;
    public Transform Three;
    public Transform Four;
    

    public GameObject SotaPrefab;
    public Constraction SotaConst;
    public Constraction SotaConstLVL3;
    public GameObject SlotPrefab;

    /// <summary>
    /// Only shown next to RealSots.Count in the menu counter, as count/MaxSots.
    /// </summary>
    public int MaxSots = 400;

    public GameObject IdleBeePrefab;
    public GameObject MilitaryBeePrefab;
    public GameObject BuilderBeePrefab;

    /// <summary>
    /// Only shown next to Bees.Count in the menu counter, as count/MaxBees.
    /// </summary>
    public int MaxBees = 250;

    public GameObject BuildSourcePref; //Источник стройматериалов

    public GameObject HealthbarPref;
    public GameObject StopVfx;
    public GameObject RepairVFX;

    [Space(20)]
    public List<Bee> Bees;
    /// <summary>
    /// DestroySot takes cells out of Sots every time, but out of RealSots only when NoAddReal is
    /// false. The on-screen cell counter uses RealSots.
    /// </summary>
    public List<Sota> Sots;
    public List<Sota> RealSots;
    /// <summary>
    /// Build in mode 3 and DestroySot remove entries from this list once a site is finished or its
    /// cell is removed.
    /// </summary>
    public List<BuildingObject> BuildProcces;

    /// <summary>
    /// Holds every slot object created by Check for an empty side of a cell. While it is not empty,
    /// Build and SotaClick set iteration, so neighbours and slots get rebuilt.
    /// </summary>
    public List<GameObject> Slots;

    [Space(10)]
    public List<SotaStorage> Storages;

    [Space(20)]
    public List<Sprite> Icons;

    [Space(20)]
    public List<Res1> StoreTypes;

    public List<DiggerPoint> DigPoints;

    public List<Image> Buttons;
    public List<Text> Counts;
    public Sprite StopIcon;
    public Sprite InfoIcon;

    public GameObject InfoAboutStores;

    public GameObject Pricel;

    public int GameSpeed = 1;

    public List<Constraction> Constractions;

    public List<Be> Bes;

    public List<ResearchesCards> Researches;

    /// <summary>
    /// While set, clicking a cell in SotaClick removes it instead of selecting it.
    /// </summary>
    [HideInInspector] public bool RubberMode;
    [HideInInspector] public bool AlarmMode;

    [HideInInspector] public float timeinGame;

    /// <summary>
    /// Set by SotaClick to the clicked cell, or to that cell's Master when it belongs to a
    /// multi-cell building.
    /// </summary>
    [HideInInspector] public Sota BuildPlace;
    [HideInInspector] public Sota SelectedSota;
    /// <summary>
    /// The cell whose menu is open. It is taken from SelectedSota on click and cleared through
    /// TabGroup when that cell is destroyed.
    /// </summary>
    [HideInInspector] public Sota CurentSota;

    public GameObject KingPref;
    public Transform KingPos;

    public Transform Rota;
    int iterFrames;

    public Material mat;
    public Material RemoveMat;
    public Material CurrentMat;

    /// <summary>
    /// BuildingMode is turned on by Build in mode 1 and turned off by a placement in mode 2 unless
    /// LeftShift is held. BuildingAllow is reset to false at the end of every Build call. Building
    /// is the ghost that follows the mouse.
    /// </summary>
    [HideInInspector] public bool BuildingMode;
    [HideInInspector] public bool MenuMode;
    [HideInInspector] public bool BuildingAllow;
    [HideInInspector] public BuildingCheckScr Building;

    [HideInInspector] public bool WarMode;
    [HideInInspector] public bool NewEpoch;
    /// <summary>
    /// Parent object for the slots spawned in Check. BuildingFolder is the parent for ghosts and
    /// for placed prefabs.
    /// </summary>
    public GameObject SotaFolder;

    public GameObject BuildingFolder;
    public GameObject BeeFolder;
    public GameObject ShotFolder;
    public GameObject PointCamera;
    public FollowToObject SpectatorCamera;

    public CinemachineVirtualCamera TurretCameraCineMachine;

    public Transform TurretCamera;
    public Transform TurretCamera2;
    public TurretFPSControl CurrentTurret;

    public Vector3 PreviousCamPos;

    private bool Cha = false;

    /// <summary>
    /// Set by the first Main to run Awake. A later instance leaves Ins pointing at the first one
    /// and is not destroyed here.
    /// </summary>
    public static Main Ins;

    [HideInInspector]
    public bool FirstGo;

    public enum BeeType
    {
        Idle, //бездельник = 0
        Carier, //переносчик = 1
        Digger, //копатель = 2
        Military, //солдат = 3
        Builder, //строитель =4
        Medic,//медик - 5

    }

    /// <summary>
    /// All acts as a wildcard in ExistGetAllow and ExistGiveAllow and matches a store of any type.
    /// </summary>
    public enum StoreType
    {
        Med,
        Vosk,
        Ambrosia,
        Pilca,
        Nectar,
        Ucrep,
        Egg,
        All

    }

    private void Awake()
    {
        FirstGo = false;
        if (Ins != null)
        {
            return;
        }
        else
        {
            Ins = this;
        }
    }

    void Start()
    {
        Application.runInBackground = false;
    }

    public bool Tutor = false;

    [HideInInspector] public bool iteration;
    public bool MakeDead = false;

    /// <summary>
    /// Called through Invoke 0.2 seconds after the first-frame load, so the game starts paused.
    /// </summary>
    private void SetStartPuase()
    {
        Time.timeScale = 0;
    }

    /// <summary>
    /// Scratch list shared by MiddleCheck and ReachesThrone. It collects the cells visited in a
    /// single search.
    /// </summary>
    List<Sota> Checked;

    /// <summary>
    /// Remembers whether the application had focus last frame. It is used to detect the moment
    /// focus comes back.
    /// </summary>
    private bool Changed = true;

    void Update()
    {
        // Debug switch. It kills the queen by dealing damage equal to her current hp, then clears
        // itself so this happens only once.
        if (MakeDead == true)
        {
            MakeDead = false;
            Waves.Wav.Queen.Damage(Waves.Wav.Queen.hp);
        }

        // Debug.Break pauses the player when running in the Unity editor.
        if (Input.GetKeyDown(KeyCode.P)) {
            Debug.Break();
        }

        MainMenuController.Ins.SotaNumber.text = RealSots.Count.ToString() + "/" + MaxSots.ToString();
        MainMenuController.Ins.BeeNumber.text = Bees.Count.ToString() + "/" + MaxBees.ToString();

        if (Application.isFocused == true)
        {
            // Focus has just returned after being lost, so RubberChange(2) runs once per regain
            // and not every frame.
            if (Changed == false) {

                GameMenuController.Ins.RubberChange(2);
            }

            Changed = true;
        }
        else
        {
            if (Changed == true) {
                
                Changed = false;
            }
        }

        // On the first frame, a missing StartSave or the MakeNewStartSave switch opens the start
        // menu. The current scene is then saved as StartSave and loaded back. Otherwise GameSave
        // is loaded if it exists, or StartSave is created and loaded from the scene. onSave runs
        // before onLoad, so the start save holds the scene as it was at launch.
        if (FirstGo == false) {

            FirstGo = true;
            if ((File.Exists(Application.persistentDataPath + "/saves/StartSave.save") == false) || (MakeNewStartSave == true)) {

                MainMenuController.Ins.StartImage.SetActive(true);

                MainMenuController.Ins.MainMenu.SetActive(true);
                MainMenuController.Ins.togCloud.isOn = true;
                MainMenuController.Ins.togBottom.isOn = true;
                MainMenuController.Ins.Clouds.SetActive(true);
                MainMenuController.Ins.Bottom.SetActive(true);

                SerializationManager.Ins.onSave("StartSave");
                SerializationManager.Ins.onLoad("StartSave.save", false);
            }
            else {
                if (File.Exists(Application.persistentDataPath + "/saves/GameSave.save") == true) {


                    SerializationManager.Ins.onLoad("GameSave.save", false);
                }
                else {

                    MainMenuController.Ins.StartImage.SetActive(true);

                    SerializationManager.Ins.onSave("StartSave");
                    SerializationManager.Ins.onLoad("StartSave.save", false);
                }
            }

            Invoke("SetStartPuase", 0.2f);
        }
        
        // Adds the frame's time, so timeinGame counts game time at any frame rate.
        timeinGame += Time.deltaTime;

        // Placement is polled every frame, and BuildPlaceChoose returns at once outside
        // BuildingMode.
        BuildPlaceChoose();

        if (iteration == true)
        {

            iterFrames += 1;

            // The neighbour rebuild runs once every 6 frames while iteration is set. MakeIter sets
            // iterFrames to 6, so the rebuild fires on the next frame.
            if (iterFrames >= 6)
            {
                iteration = false;
                iterFrames = 0;

                // Each cell in Sots is checked with slots set to true, so empty sides can get slot
                // objects. A cell that has a Master also has all of that master's Slaves checked,
                // so the parts of a building are checked again for each of its cells.
                foreach (Sota s in Sots)
                {

                    if (s.Master != null)
                    {
                        foreach (Sota v in s.Master.Slaves)
                        {
                            Check(v,false,true);
                        }

                    }


                    Check(s,false,true);


                }



            }

        }


    }

    /// <summary>
    /// Shows the end panel with the demo text and hides its continue button. Unlike FinalGameEnds,
    /// it does not pause time.
    /// </summary>
    public void DemoEnds() {

        
        MainMenuController.Ins.EndPanel.SetActive(true);
        MainMenuController.Ins.EndAnim.SetTrigger("Open");
        MainMenuController.Ins.EndPanelTL.localisedString = "Gameoverdemo";
        MainMenuController.Ins.EndPanelContinue.SetActive(false);
    }

    public void FinalGameEnds()
    {

        MainMenuController.Ins.EndPanel.SetActive(true);
        MainMenuController.Ins.EndAnim.SetTrigger("Open");
        MainMenuController.Ins.EndPanelTL.localisedString = "GameoverFinal";
        MainMenuController.Ins.EndPanelContinue.SetActive(true);
        Time.timeScale = 0;
    }

    /// <summary>
    /// Switches from the point camera to the spectator camera and makes it follow the given
    /// transform.
    /// </summary>
    public void MakeSpectatorCam(Transform FollowTO) {

        SpectatorCamera.FollowTo = FollowTO;
        SpectatorCamera.gameObject.SetActive(true);
        PointCamera.SetActive(false);
    }

    /// <summary>
    /// Asks for the neighbour rebuild without the 6-frame wait that applies when iteration is set
    /// directly, as Build and SotaClick do.
    /// </summary>
    public void MakeIter() {

        iteration = true;
        iterFrames = 6;
    }

    /// <summary>
    /// Looks at the EventSystem's currently selected object, not at what lies under the pointer,
    /// and compares its layer with 5, Unity's default UI layer.
    /// </summary>
    bool IsMouseOverUI()
    {
        return EventSystem.current.currentSelectedGameObject.layer == 5; //Исп слои
    }

    /// <summary>
    /// Raycasts from the mouse. When a different cell is hit, the previously selected cell gets
    /// Exit, and the hit cell gets Enter, or its Master does when it has one. When a non-cell
    /// object is hit, only Exit is called.
    /// </summary>
    private void CheckPointerHover()
    {
        Vector3 pos = Input.mousePosition;
        RaycastHit Hit;

        if (Physics.Raycast(Camera.main.ScreenPointToRay(pos), out Hit))
        {

            Sota currentPoint = Hit.transform.gameObject.GetComponent<Sota>();

            if (currentPoint != null)
            {
                // Checking if we already selected point and if its other, we run exit function
                // if it´s the same, we just don´t do anything

                if (SelectedSota != currentPoint)
                {
                    if (SelectedSota != null)
                    {
                        SelectedSota.Exit();
                    }

                    if (currentPoint.Master != null)
                    {
                        currentPoint.Master.Enter();
                    }
                    else
                    {
                        currentPoint.Enter();
                    }

                }

            }
            else
            {
                if (SelectedSota != null)
                {
                    SelectedSota.Exit();
                }
            }
        }
    }


    public void BuildPlaceChoose()
    {

        if (BuildingMode)
        {
            Vector3 pos = Input.mousePosition;
            RaycastHit Hit;
            Vector3 pos2;

            if (Physics.Raycast(Camera.main.ScreenPointToRay(pos), out Hit))
            {

                // A hit on layer 15 stops all placement work for this frame, so the ghost neither
                // moves nor rotates.
                if (Hit.transform.gameObject.layer == 15)
                {
                    return;
                }

                Sota currentPoint = Hit.transform.GetComponent<Sota>();


                // Over a cell, the ghost snaps to that cell's centre. Over anything else it
                // follows the hit point but keeps its current height.
                if (currentPoint != null)
                {
                    pos2 = currentPoint.transform.position;

                }
                else
                {
                    pos2 = Hit.point;
                    pos2.y = Building.transform.position.y;
                }

                if (Input.GetKeyDown(KeyCode.R) || Input.GetAxis("Mouse ScrollWheel") != 0f)
                {

                    // Mathf.Sign returns 1 for 0. Pressing R with no scrolling therefore turns the
                    // ghost by +60 degrees, scrolling up also gives +60, and scrolling down gives
                    // -60.
                    float Rot = Mathf.Sign(1 * Input.GetAxis("Mouse ScrollWheel"));



                    Building.transform.eulerAngles = new Vector3(Building.transform.eulerAngles.x, Building.transform.eulerAngles.y + 60 * Rot, Building.transform.eulerAngles.z);

                }

                // A left-button release while placement is allowed commits the ghost through Build
                // mode 2. The return skips moving the ghost and checking it this frame.
                if (Input.GetMouseButtonUp(0) && BuildingAllow)
                {
                    Build(Building.Base, Building.transform, 2);

                    return;
                }

                Building.transform.position = pos2;


                // currentPoint is null when the ray hits something other than a cell, and
                // Building.Check receives it as is.
                Building.Check(currentPoint);

            }
        }

    }

    /// <summary>
    /// Rebuilds sota.Neibs from scratch by raycasting in six directions within 2 units, ignoring
    /// layer 16, where DestroySot puts removed cells. One starts at -60 degrees and is turned +60
    /// before each ray, giving 0, 60, 120, 180, 240 and 300 degrees. When sota is a slave of
    /// another cell, the links go to its Master, and the slave's own Neibs stays empty.
    /// </summary>
    public void Check(Sota sota, bool first, bool slots)
    {

        sota.Neibs = new List<Sota>();

        Zero.transform.position = sota.NeUper;

        One.eulerAngles = new Vector3(One.eulerAngles.x, -60, One.eulerAngles.z);

        for(int i = 1; i < 7; i++)
        {
            
            One.eulerAngles = new Vector3(One.eulerAngles.x, One.eulerAngles.y + 60, One.eulerAngles.z);

            RaycastHit hit = new RaycastHit();

            if (Physics.Raycast(One.position, Three.position - One.position, out hit, 2f, ~(1 << 16)))
            {

                Debug.DrawRay(One.position, Three.position - One.position, Color.red, 10f);

                Sota p = hit.transform.GetComponent<Sota>();

                // A cell touching a "Finish" object is retagged "Throne". This makes it a root for
                // the search in ReachesThrone.
                if (hit.transform.gameObject.tag == "Finish" && sota.tag != "Finish") {

                    sota.tag = "Throne";
                }
 
                if (p != null && p != sota)
                {
                    // A free cell links both ways with the hit cell, or with that cell's Master
                    // when it has one, so a building is treated as one node.
                    if (sota.Master == null)
                    {
                        if (p.Master != null)
                        {
                            if (sota.Neibs.Contains(p.Master) == false)
                            {
                                sota.Neibs.Add(p.Master);
                            }

                            if (p.Master.Neibs.Contains(sota) == false)
                            {
                                p.Master.Neibs.Add(sota);
                            }
                        }
                        else
                        {
                            if (sota.Neibs.Contains(p) == false)
                            {
                                sota.Neibs.Add(p);
                            }
                            if (p.Neibs.Contains(sota) == false)
                            {
                                p.Neibs.Add(sota);
                            }
                        }
                    }
                    else
                    {
                        SotaSpec masterSpec = sota.Master.GetComponent<SotaSpec>();

                        if (sota.Master == sota)
                        {


                            // The master does not add itself to one of its own slaves, and it
                            // skips cells listed in its SotaSpec Slaves. This keeps a building
                            // from neighbouring its own parts.
                            if (p.Neibs.Contains(sota.Master) == false && p.Master != sota) {

                                p.Neibs.Add(sota.Master);
                            }

                            if (sota.Master.Neibs.Contains(p) == false && masterSpec.Slaves.Contains(p) == false)
                            {

                                sota.Master.Neibs.Add(p);
                            }
                        }
                        else
                        {
                           

                            if (p.Neibs.Contains(sota.Master) == false && sota.Master != p) {
                                p.Neibs.Add(sota.Master);
                            }

                            if (sota.Master.Neibs.Contains(p) == false && sota.Master != p && masterSpec.Slaves.Contains(p) == false)
                            {
                                sota.Master.Neibs.Add(p);
                            }
                        }

                    }
                }
            }
            else
            {
                Debug.DrawRay(One.position, Three.position - One.position, Color.green, 10f);

                // An empty side gets a slot only when Four lies within 100 units of the world
                // origin. The slot is stored both in the cell's Slots and in the global Slots.
                if (slots == true && Vector3.Distance(Four.position, Vector3.zero) < 100f)
                {
                    GameObject Slot = Instantiate(SlotPrefab, Four.position, Quaternion.identity);
                    Slot.transform.SetParent(SotaFolder.transform);
                    sota.Slots.Add(Slot);
                    Slots.Add(Slot);
                }

            }

        }
    }

    public void Deselect()
    {

        TabGroup.Ins.MakeFirst();
    }

    /// <summary>
    /// Clicks are ignored while placing. A click on any part of a building acts on the building's
    /// Master.
    /// </summary>
    public void SotaClick(Transform point)
    {

        if (BuildingMode)
        {

            return;
        }

        BuildPlace = point.GetComponent<Sota>();


        if (BuildPlace.Master != null)
        {
            BuildPlace = BuildPlace.Master;
        }


        if (RubberMode == true)
        {
            // Egg storages cannot be removed. Anything else is taken down with Ton set to true,
            // which keeps the object alive. Unity's Destroy on its scripts waits until the end of
            // the frame, so BuildPlace.Neibs can still be read by MiddleCheck.
            if ((BuildPlace.Store != null && BuildPlace.Store.type != StoreType.Egg) || BuildPlace.Store == null) //Проверка на яичко
            {
                DestroySot(BuildPlace,false,true);
                MiddleCheck(BuildPlace.Neibs);
                SoundManager.SM.BuildDestorySound.Play();
            }

            if (Slots.Count != 0)
            {
                iteration = true;
            }
            
            return;
        }

        // Selection uses SelectedSota, not the clicked BuildPlace. The game menu opens for normal
        // cells, while cells with labProdaction show the closed-menu button instead.
        if (SelectedSota != null)
        {

            if (CurentSota != null)
            {
                TabGroup.Ins.Deselect();
            }

            CurentSota = SelectedSota;
            TabGroup.Ins.BuildSelect();
            CurentSota.CurMat();
            CurentSota.Choosed();


            if (CurentSota) {

                if (!CurentSota.labProdaction) {

                    if (GameMenuController.Ins.ResearchMenu.activeSelf) {

                        GameMenuController.Ins.ResearchMenu.SetActive(false);
                    }

                    GameMenuController.Ins.GameMenu.SetActive(true);
                    GameMenuController.Ins.ClosedMenuBatton1.SetActive(false);
                }
                else {

                    GameMenuController.Ins.GameMenu.SetActive(false);
                    GameMenuController.Ins.ClosedMenuBatton1.SetActive(true);
                }
                

                if (CurentSota.UI) {

                    CurentSota.UI.SetActive(true);
                }
            }

            
        }
    }

    /// <summary>
    /// mode: 1 starts placement with a ghost prefab, 2 places from the ghost or
    /// spawns a cell, 3 replaces a finished construction site with its final prefab. Any other
    /// value leaves spawned null and fails at spawned.SetActive.
    /// </summary>
    public void Build(Constraction C, Transform point, int mode)
    {

        // mode 2 spawns a cell at point when the construction is named Sota or SotaLVL3. Otherwise
        // it places the building at the ghost. With MomentalBuilding set, spawns use FinalPref
        // instead of the BuildPref site.
        mat.color = Color.red;

        GameObject spawned = null;

        if (mode == 1)
        {
            if (Building != null) {

                Destroy(Building.gameObject);
            }

            GameMenuController.Ins.ChangeSlots(2);

            BuildingMode = true;
            spawned = Instantiate(C.CheckPref, new Vector3(0, 2.5f, 0), Rota.rotation, BuildingFolder.transform);
            Building = spawned.GetComponent<BuildingCheckScr>();

        }
        else
        {

            if (mode == 3)
            {
                // point must carry a BuildingScr, which is handed to DestroySot as a cell. With
                // Ton false, the site object is destroyed and its hp leaves Waves.Wav.AllBuild.
                BuildingScr site = point.GetComponent<BuildingScr>();
                BuildProcces.Remove(site.buildingObject);
                spawned = Instantiate(C.FinalPref, point.position, point.rotation, BuildingFolder.transform);

                DestroySot(site, true,false);
                
                if (C.name == "BeeFactory" && Tutorial.ins != null && Tutorial.ins.TutorialKindergarden == false)
                {
                    
                    Tutorial.ins.StartTutorialKindergarten();
                }


                if (C.name == "Ballista" || C.name == "Machine gun" || C.name == "Howitzer" || C.name == "Khvacha" || C.name == "Minigun" ||
                    C.name == "Sting" || C.name == "Werfer" || C.name == "S1")
                {
                    
                    if (Tutorial.ins != null && Tutorial.ins.TutorialTurret == false) {

                        Tutorial.ins.StartTutorialTurret();
                    }
                }

                // Steam achievements are set only when SteamManager reports Steam as initialized.
                // Stats are requested, the achievement is set, and then stats are stored.
                if(C.name == "BigFountain" || C.name == "Fountain" || C.name == "PalmS" || C.name == "Park") {

                    if (SteamManager.Initialized) {

                        SteamUserStats.RequestCurrentStats();
                        SteamUserStats.SetAchievement("NowitsalittleprettierAchHeader");
                        SteamUserStats.StoreStats();
                    }
                }                   

                if (C.name == "BeeFactory" && SteamManager.Initialized)
                {
                    SteamUserStats.RequestCurrentStats();
                    SteamUserStats.SetAchievement("PopulationincreaseAchHeader");
                    SteamUserStats.StoreStats();
                }


                if (C.name == "School" && SteamManager.Initialized)
                {
                    SteamUserStats.RequestCurrentStats();
                    SteamUserStats.SetAchievement("GetreadyforconstructionAchHeader");
                    SteamUserStats.StoreStats();
                }


            }

            if (mode == 2)
            {                       
                if (Tutorial.ins != null && C.name == "WaxFactory") {

                     Tutorial.ins.BuildVoskFact = true;
                }                                        

                if (C.name == "Sota" || C.name == "SotaLVL3")
                {
                    
                    if (MomentalBuilding == true)
                    {
                        
                        spawned = Instantiate(C.FinalPref, point.transform.position, point.transform.rotation, BuildingFolder.transform);
                    }
                    else
                    {
                        spawned = Instantiate(C.BuildPref, point.transform.position, point.transform.rotation, BuildingFolder.transform);
                    }              

                }
                else
                {



                    // Every cell under the ghost is removed without Ton, so those cells are
                    // destroyed outright before the building takes their place.
                    foreach (Sota s in Building.Sots) {

                        DestroySot(s,false,false);
                    }

                    if (MomentalBuilding == true)
                    {
                        
                        spawned = Instantiate(C.FinalPref, Building.transform.position, Building.transform.rotation, BuildingFolder.transform);
                    }
                    else
                    {
                        spawned = Instantiate(C.BuildPref, Building.transform.position, Building.transform.rotation, BuildingFolder.transform);
                    }

                    // A Single construction is closed after one placement. DestroySot with Ton set
                    // reopens it when that building is removed again.
                    if (C.Single == true)
                    {
                        C.Opened = false;
                        TabGroup.Ins.OnTabSelected(TabGroup.Ins.selectedTab);
                    }

                    SoundManager.SM.BuildSound.Play();


                    
                    
                    // Holding LeftShift keeps the ghost and BuildingMode, so the same construction
                    // can be placed again.
                    if (!Input.GetKey(KeyCode.LeftShift))
                    {


                        Destroy(Building.gameObject);
                        Building = null;
                        BuildingMode = false;
                    }

                }
            }

            if (Slots.Count != 0)
            {
                iteration = true;
            }

  
        }

        BuildingAllow = false;
        spawned.SetActive(true);
    }
    
    /// <summary>
    /// Starts ghost placement. The transform argument is not read in mode 1.
    /// </summary>
    public void MenuButton(Constraction C) {

        Build(C, this.transform, 1);

    }


    public void InfoAboutStorages() {


        InfoAboutStores.SetActive(true);


    }

    /// <summary>
    /// Each former neighbour starts a new search with an empty Checked list. If no Throne is
    /// reached, every visited cell is removed with Ton set. Example: removing a bridge cell leaves
    /// A-B cut off. The search from A visits A and B, finds no Throne, and removes both. The
    /// removed cell is no longer in its neighbours' Neibs, so searches cannot pass through it.
    /// </summary>
    void MiddleCheck(List<Sota> Nei) {

        foreach (Sota s in Nei) {
            Checked = new List<Sota>();
            if (ReachesThrone(s) == false) {
                foreach (Sota v in Checked) {

                    
                    DestroySot(v,true,true);


                }
            }
            
        }
    }


    /// <summary>
    /// Depth-first search over Neibs. A Throne-tagged cell returns true without being added to
    /// Checked. Once reached is true, no more branches are followed, so Checked is only complete
    /// when the search fails, which is the only case MiddleCheck uses.
    /// </summary>
    bool ReachesThrone(Sota Cheking) {

        bool reached = false;
        if (Cheking.gameObject.tag == "Throne") {

            return true;
        }

        Checked.Add(Cheking);

        
        foreach (Sota s in Cheking.Neibs) {

            if (Checked.Contains(s) == false && reached == false) {

                reached = ReachesThrone(s);
            }
            
        }


        return reached;
    }
    

    /// <summary>
    /// Ton true means the cell is taken down but its object is kept: it is moved to layer 16, loses
    /// every script except its hp, and has its hp zeroed when the hp sits on the cell itself. Ton
    /// false destroys the whole object. In both cases the cell leaves every shared list, and a
    /// master's slaves are removed the same way.
    /// </summary>
    public  void DestroySot(Sota sota, bool Check, bool Ton)
    {
        
        if (Ton == true && sota.Base.Single == true && sota.Base.Opened == false) {
            sota.Base.Opened = true;
            TabGroup.Ins.OnTabSelected(TabGroup.Ins.selectedTab);
        }

        if (sota.NoAddReal == false)
        {
            RealSots.Remove(sota);
        }

        Sots.Remove(sota);

        if (CurentSota == sota)
        {
            TabGroup.Ins.Deselect();
        }


        if (sota.Store != null)
        {
            Storages.Remove(sota.Store);
        }
        
        if (sota.Building != null)
        {
            BuildProcces.Remove(sota.Building.buildingObject);
        }
        

        if (sota.Master == sota)
        {

            foreach (Sota s in sota.Master.Slaves)
            {
                
                DestroySot(s,Check, Ton);

            }
        }


        // Unlinks the cell from its neighbours only. The cell's own Neibs is left as it is for the
        // caller.
        foreach (Sota s in sota.Neibs) {

            s.Neibs.Remove(sota);

        }

        foreach (GameObject s in sota.Slots)
        {
            Slots.Remove(s);

            Destroy(s);
        }
       
        if (Ton)
        {
                
            sota.gameObject.layer = 16;

            if (sota.hp != null && sota.hp.transform == sota.transform)
            {
                sota.hp.Damage(sota.hp.hp);
            }

            MonoBehaviour[] Scripts = sota.GetComponentsInChildren<MonoBehaviour>();
            sota.UnSelRem();
            sota.UnCurMat();
            foreach (MonoBehaviour s in Scripts)
            {
                if (s != sota.hp)
                {
                    Destroy(s);
                }
            }

            return;
        }
        else
        {
            if (sota.hp != null && sota.hp.transform == sota.transform) {

                Waves.Wav.AllBuild.Remove(sota.hp);
            }

        }

        Destroy(sota.gameObject);
    }

    /// <summary>
    /// Places a basic cell at the slot point and then destroys the slot object. Nothing happens
    /// while ghost placement is active.
    /// </summary>
    public void Spawn(Transform point)
    {
        if (!BuildingMode)
        {
            Build(SotaConst, point, 2);

            Destroy(point.gameObject);
        }
    }

    /// <summary>
    /// Reports whether any store of the given type, or of any type for All, currently accepts
    /// input.
    /// </summary>
    public bool ExistGetAllow(StoreType type)
    {
        if (type == StoreType.All)
        {
            foreach (SotaStorage s in Storages)
            {
                if (s.GetAllow == true)
                {
                    return true;
                }
            }
        }
        else
        {
            foreach (SotaStorage s in Storages)
            {
                if (s.type == type && s.GetAllow == true)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public bool ExistGiveAllow(StoreType type)
    {
        if (type == StoreType.All)
        {
            foreach (SotaStorage s in Storages)
            {
                if (s.GiveAllow == true)
                {
                    return true;
                }
            }
        }
        else
        {
            foreach (SotaStorage s in Storages)
            {
                if (s.type == type && s.GiveAllow == true)
                {
                    return true;
                }
            }
            
        }

        return false;
    }

    /// <summary>
    /// Among stores of the type that accept input, it tracks the nearest one, even if get is false.
    /// Among those with get set, it tracks the first building store, the first lab store and the
    /// emptiest one. The later assignments override the earlier ones, so the order is lab, then
    /// building, then emptiest, then nearest. Example: X (get, 200, 5 m), Y (get, 50, 20 m), Z (no
    /// get, 0, 1 m) gives Y. It returns null when no store matches.
    /// </summary>
    public SotaStorage FindGet(StoreType type, Bee bee)
    {
        SotaStorage BuildStore = null;

        SotaStorage LabStore = null;

        float leastAmount = 1000;
        SotaStorage EmptiestStore = null;

        float nearestDis = 10000;
        SotaStorage NearestStore = null;

        foreach(SotaStorage s in Storages)
        {
            float d = Vector3.Distance(bee.transform.position, s.transform.position);
            float amount = s.current;

            

            if (s.type == type && s.GetAllow == true) {

                if (s.get == true)
                {
                    if (s.BuildingStore == true && BuildStore == null)
                    {
                        BuildStore = s;
                    }

                    if (s.Lab == true && LabStore == null)
                    {
                        LabStore = s;
                    }

                    // Picks the store holding the least amount. The
                    // start value 1000 means a store holding more than 1000 is never chosen here;
                    // ties go to the later store in the list because of <=.
                    if (amount <= leastAmount)
                    {
                        EmptiestStore = s;
                        leastAmount = amount;
                    }
                }

                if (d < nearestDis)
                {
                    NearestStore = s;
                    nearestDis = d;
                }
            }
        }
        

        SotaStorage S = null;
        if (NearestStore != null)
        {
            S = NearestStore;
        }

        if (EmptiestStore != null)
        {
            S = EmptiestStore;
        }

        if (BuildStore != null)
        {
            S = BuildStore;
        }

        if (LabStore != null)
        {
            S = LabStore;
        }


        return S;
    }

    /// <summary>
    /// Same choice as FindGet, but a store of either type qualifies.
    /// </summary>
    public SotaStorage FindGet(StoreType type, Bee bee,StoreType type2)
    {
        SotaStorage BuildStore = null;

        SotaStorage LabStore = null;

        float leastAmount = 1000;
        SotaStorage EmptiestStore = null;

        float nearestDis = 10000;
        SotaStorage NearestStore = null;

        foreach (SotaStorage s in Storages)
        {
            float d = Vector3.Distance(bee.transform.position, s.transform.position);
            float amount = s.current;

            if (s.type == type || s.type == type2)
            {
                if (s.GetAllow == true) {

                    if (s.get == true) {


                        if (s.BuildingStore == true && BuildStore == null) {

                            BuildStore = s;
                        }

                        if (s.Lab == true && LabStore == null) {

                            LabStore = s;
                        }

                        if (amount <= leastAmount) {
                            EmptiestStore = s;
                            leastAmount = amount;
                        }
                    }

                    if (d < nearestDis) {
                        NearestStore = s;
                        nearestDis = d;
                    }

                }
            }
        }


        SotaStorage S = null;
        if (NearestStore != null) {
            S = NearestStore;
        }

        if (EmptiestStore != null) {
            S = EmptiestStore;
        }

        if (BuildStore != null) {
            S = BuildStore;
        }

        if (LabStore != null) {
            S = LabStore;
        }


        return S;
    }



    /// <summary>
    /// The preferred source must be strictly nearer than the current pick and hold at least as
    /// much, so the result depends on list order. Example: A (10 m, 50) and then B (5 m, 30) keeps
    /// A. B and then A keeps B, because A is farther. If no store has give set, it falls back to
    /// the nearest store of the type that allows giving.
    /// </summary>
    public SotaStorage FindGive(StoreType type, Bee bee)
    {
        float giveDis = 10000;
        float giveAmount = -1;
        SotaStorage GiveStore = null;

        float nearestDis = 10000;


        SotaStorage NearestStore = null;

        foreach (SotaStorage s in Storages)
        {
            float d = Vector3.Distance(bee.transform.position, s.transform.position);
            float amount = s.current;

             if (s.type == type && s.GiveAllow == true)
            {


                if (s.give == true && d < giveDis && amount >= giveAmount) {

                    GiveStore = s;
                    giveAmount = (s.current);
                    giveDis = d;
                }


                if (d < nearestDis) {
                    NearestStore = s;
                    nearestDis = d;
                }

            }


        }

        SotaStorage S = null;
        if (NearestStore != null)
        {
            S = NearestStore;
        }

        if (GiveStore != null)
        {
            S = GiveStore;
        }

        return S;
    }

    /// <summary>
    /// A store is a destination when it accepts input and some store of its type can give. It is a
    /// source when it can give and some store of its type accepts input. The sources use the same
    /// nearer-and-not-emptier rule as FindGive. Lab, then building, then emptiest destinations
    /// override the source, so the source is returned only when no destination exists.
    /// </summary>
    public SotaStorage FindStoreForTask(Bee bee)
    {
        SotaStorage BuildStore = null;

        SotaStorage LabStore = null;

        float leastAmount = 1000;
        SotaStorage EmptiestStore = null;


        float sourceDis = 10000;
        float sourceAmount = -1;
        SotaStorage SourceStore = null;

        foreach (SotaStorage s in Storages)
        {
            float d = Vector3.Distance(bee.transform.position, s.transform.position);
            float amount = s.current;

            if (s.get == true && s.GetAllow == true && ExistGiveAllow(s.type) == true)
            {


                if (s.BuildingStore == true && BuildStore == null)
                {
                    BuildStore = s;
                }

                if (s.Lab == true && LabStore == null)
                {
                    LabStore = s;
                }

                if (amount <= leastAmount)
                {
                    EmptiestStore = s;
                    leastAmount = amount;
                }
            }

            if (s.give == true && s.GiveAllow == true && ExistGetAllow(s.type) == true && d < sourceDis && amount >= sourceAmount)
            {
                SourceStore = s;
                sourceAmount = (s.current);
                sourceDis = d;

            }

        }

        SotaStorage S = null;
        if (SourceStore != null)
        {
            S = SourceStore;
        }

        if (EmptiestStore != null)
        {
            S = EmptiestStore;
        }

        if (BuildStore != null)
        {
            S = BuildStore;
        }

        if (LabStore != null)
        {
            S = LabStore;
        }


        return S;
    }





}
