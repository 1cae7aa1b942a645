/*
 * Routes global keyboard and mouse input each frame, unless the end panel or start image is
 * showing. It handles shifted cheat keys, a double tap of V that resets the camera, and quick save
 * and load. Escape or right-click closes whatever is open in a fixed priority order. Held Ctrl and
 * Alt are then passed on to the game menu. All of this work goes through singletons such as
 * Main.Ins, MainMenuController.Ins, GameMenuController.Ins and CameraController.Ins.
 */
using UnityEngine;

public class ButtonsCheck : MonoBehaviour
{
    /// <summary>
    /// Zero when idle. A first V press starts it, and it then counts up each frame until a second V
    /// arrives or one second passes.
    /// </summary>
    private float ViewRestoreTimer;
    private void Update()
    {
        if (MainMenuController.Ins.EndPanel.activeSelf)
        {
            return;
        }
        if (MainMenuController.Ins.StartImage.activeSelf)
        {
            return;
        }
        // Cheat keys need Left Shift held and Main.Ins.Cheats turned on.
        if (Input.GetKey(KeyCode.LeftShift))
        {
            if (Main.Ins.Cheats)
            {
                if (Input.GetKeyDown(KeyCode.R))
                {
                    // R sets a 1920x1080 window and T sets the same size in full screen.
                    Screen.SetResolution(1920, 1080, false);
                }
                if (Input.GetKeyDown(KeyCode.T))
                {
                    Screen.SetResolution(1920, 1080, true);
                }
                if (Input.GetKeyDown(KeyCode.F1))
                {
                    foreach (SotaStorage S in Main.Ins.Storages)
                    {
                        // F1 fills every storage to its RealMax.
                        S.current = S.RealMax;
                    }
                }
                if (Input.GetKeyDown(KeyCode.F2))
                {
                    foreach (Constraction C in Main.Ins.Constractions)
                    {
                        C.Opened = true;
                    }
                    foreach (Be b in Main.Ins.Bes)
                    {
                        b.Opened = true;
                    }
                }
                if (Input.GetKeyDown(KeyCode.F3))
                {
                    Main.Ins.MomentalBuilding = !Main.Ins.MomentalBuilding;
                }
                if (Input.GetKeyDown(KeyCode.F4))
                {
                    foreach(Constraction C in Main.Ins.Constractions)
                    {
                        C.Opened = true;
                    }
                    foreach (Be b in Main.Ins.Bes)
                    {
                        b.Opened = true;
                    }
                }
                if(Input.GetKeyDown(KeyCode.F6))
                {
                    // Spawned bees appear at height 25 at a random x and z within 10 units of the
                    // origin, parented under BeeFolder.
                    Instantiate(Main.Ins.IdleBeePrefab, new Vector3(Random.Range(-10f, 10f), 25, Random.Range(-10f, 10f)), Quaternion.identity, Main.Ins.BeeFolder.transform);
                }
                if (Input.GetKeyDown(KeyCode.F7))
                {
                    Instantiate(Main.Ins.MilitaryBeePrefab, new Vector3(Random.Range(-10f, 10f), 25, Random.Range(-10f, 10f)), Quaternion.identity, Main.Ins.BeeFolder.transform);
                }
                if (Input.GetKeyDown(KeyCode.F7))
                {
                    Instantiate(Main.Ins.BuilderBeePrefab, new Vector3(Random.Range(-10f, 10f), 25, Random.Range(-10f, 10f)), Quaternion.identity, Main.Ins.BeeFolder.transform);
                }
            }
        }
        // Double-tap detection: from the frame after the first press the timer is above zero, so a
        // V pressed within about a second takes this branch instead of restarting the timer.
        if (ViewRestoreTimer > 0)
        {
            ViewRestoreTimer += Time.deltaTime;
            if (ViewRestoreTimer>1)
            {
                ViewRestoreTimer = 0;
            }
            else
            {
                if (Input.GetKeyDown(KeyCode.V))
                {
                    ViewRestoreTimer = 0;
                    // Resets to the overview camera. The spectator camera goes off and the point
                    // camera on, the pivot moves to the origin, and the camera rig is reparented
                    // under the pivot at offset (0, 10, -9), tilted 45 degrees.
                    Main.Ins.SpectatorCamera.gameObject.SetActive(false);
                    Main.Ins.PointCamera.SetActive(true);
                    CameraController.Ins.Point.position = Vector3.zero;
                    CameraController.Ins.Point.localRotation = Quaternion.Euler(0,0,0);
                    CameraController.Ins.ZoomPoint.localPosition = new Vector3(0, 10, -9);
                    CameraController.Ins.ZoomPoint.localRotation = Quaternion.Euler(45,0,0);
                    Camera.main.transform.parent.parent = CameraController.Ins.Point;
                    Camera.main.transform.parent.localPosition = new Vector3(0, 10, -9);
                    Camera.main.transform.parent.localRotation = Quaternion.Euler(45, 0, 0);
                    // The cursor is unlocked and shown, the same as on Escape below.
                    Cursor.lockState = CursorLockMode.None;
                    Cursor.visible = true;
                    // A controlled turret is released: it stops working, its hidden objects show
                    // again, CurrentTurret is cleared and Pricel is hidden.
                    if (Main.Ins.CurrentTurret)
                    {
                        Main.Ins.CurrentTurret.Working = false;
                        foreach (var item in Main.Ins.CurrentTurret.HideObjects)
                        {
                            item.SetActive(true);
                        }
                        Main.Ins.CurrentTurret = null;
                        Main.Ins.Pricel.SetActive(false);
                    }
                }
            }
        }
        else if(Input.GetKeyDown(KeyCode.V))
        {
            // Any value above zero arms the double tap, and the next frames count up from there.
            ViewRestoreTimer += Time.deltaTime;
        }
        if (Input.GetKeyDown(KeyCode.F5))
        {
            // F5 saves under the name GameSave; F9 loads through the main menu's LoadGame.
            SerializationManager.Ins.onSave("GameSave");
        }
        if (Input.GetKeyDown(KeyCode.F9))
        {
            MainMenuController.Ins.LoadGame();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        // Left click, right click or Return closes the store info and stats panels. Escape closes
        // them through its own chain below instead.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetKeyDown(KeyCode.Return))
        {
            Main.Ins.InfoAboutStores.SetActive(false);
            GameStats.Ins.gameStats.SetActive(false);
        }
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetMouseButtonDown(1))
        {
            // Cancelling placement takes priority over every other Escape or right-click action.
            // The preview building is destroyed and the flags and material colour are reset.
            if (Main.Ins.BuildingMode)
            {
                Main.Ins.BuildingMode = false;
                Main.Ins.BuildingAllow = false;
                Main.Ins.mat.color = Color.red;
                Destroy(Main.Ins.Building.gameObject);
                Main.Ins.Building = null;
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Each Escape press closes one thing, in this order: info panels, main menu
                // (saving prefs first), turret control, research menu, game menu. With nothing
                // open, it opens the main menu.
                if (GameStats.Ins.gameStats.activeSelf || Main.Ins.InfoAboutStores.activeSelf)
                {
                    Main.Ins.InfoAboutStores.SetActive(false);
                    GameStats.Ins.gameStats.SetActive(false);
                }
                else if (MainMenuController.Ins.MainMenu.activeSelf)
                {
                    MainMenuController.Ins.SavePrefs();
                    MainMenuController.Ins.MenuAnim.SetTrigger("Close");
                }
                else if (Main.Ins.CurrentTurret)
                {
                    Main.Ins.CurrentTurret.LoseControl();
                }
                else if (GameMenuController.Ins.ResearchMenu.activeSelf)
                {
                    GameMenuController.Ins.SwitchLabeMenu();
                    CameraController.Ins.isScrolling = false;
                }
                else if (GameMenuController.Ins.GameMenu.activeSelf)
                {
                    // Closing the game menu shows ClosedMenuBatton1 again and resets the tabs,
                    // tooltip and scrolling.
                    GameMenuController.Ins.GameMenu.SetActive(false);
                    GameMenuController.Ins.ClosedMenuBatton1.SetActive(true);
                    GameMenuController.Ins.RubberChange(2);
                    TabGroup.Ins.ResetTabs();
                    ToolTip.T.gameObject.SetActive(false);
                    TabGroup.Ins.Deselect();
                    CameraController.Ins.isScrolling = false;
                }
                else
                {
                    MainMenuController.Ins.MainMenu.SetActive(true);
                    MainMenuController.Ins.MenuAnim.SetTrigger("Open");
                }

            }
            else if (Input.GetMouseButtonDown(1) && !Main.Ins.MenuMode)
            {
                // Right click toggles the game menu only when no main menu, research menu or
                // turret is active, keeping ClosedMenuBatton1 opposite to it. The calls after this
                // block run in any case.
                if (!MainMenuController.Ins.MainMenu.activeSelf && !GameMenuController.Ins.ResearchMenu.activeSelf && !Main.Ins.CurrentTurret)
                {
                    GameMenuController.Ins.GameMenu.SetActive(!GameMenuController.Ins.GameMenu.activeSelf);
                    GameMenuController.Ins.ClosedMenuBatton1.SetActive(!GameMenuController.Ins.GameMenu.activeSelf);
                }
                // The value 2 matches what the key-up handlers below pass.
                GameMenuController.Ins.RubberChange(2);
                GameMenuController.Ins.ChangeSlots(2);
                ToolTip.T.gameObject.SetActive(false);

                if (Main.Ins.CurentSota != null)
                {
                    TabGroup.Ins.Deselect();
                }
            }
        }
        // Ctrl and Alt take effect only while held: the key-down event passes 1 and the key-up
        // event passes 2.
        if (!MainMenuController.Ins.MainMenu.activeSelf && !Main.Ins.CurrentTurret && !GameMenuController.Ins.ResearchMenu.activeSelf)
        {
            if (Input.GetKeyDown(KeyCode.LeftControl))
            {
                GameMenuController.Ins.ChangeSlots(1);
            }
            if (Input.GetKeyUp(KeyCode.LeftControl))
            {
                GameMenuController.Ins.ChangeSlots(2);
            }


            if (Input.GetKeyDown(KeyCode.LeftAlt))
            {
                GameMenuController.Ins.RubberChange(1);
            }
            if (Input.GetKeyUp(KeyCode.LeftAlt))
            {
                GameMenuController.Ins.RubberChange(2);
            }
        }
    }
    /// <summary>
    /// Same toggle as the right-click branch, but it checks only MenuMode and the main menu, so it
    /// also toggles while the research menu or a turret is active.
    /// </summary>
    public void SwitchGameMenu()
    {
        if (!Main.Ins.MenuMode)
        {
                if (!MainMenuController.Ins.MainMenu.activeSelf)
                {
                    GameMenuController.Ins.GameMenu.SetActive(!GameMenuController.Ins.GameMenu.activeSelf);
                    GameMenuController.Ins.ClosedMenuBatton1.SetActive(!GameMenuController.Ins.GameMenu.activeSelf);
                }
                GameMenuController.Ins.RubberChange(2);
                GameMenuController.Ins.ChangeSlots(2);
                ToolTip.T.gameObject.SetActive(false);
                if (Main.Ins.CurentSota != null)
                {
                    TabGroup.Ins.Deselect();
                }
        }
    }
}
