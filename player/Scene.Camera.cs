// The camera's part of SampleScene (J21): the lists over which the wheel scrolls the list, not the
// view (HoverScrollDisable), and the button that hands the view to Main's spectator camera. The rig
// itself (Point, ZoomPoint, CameraController, Main Camera, SpectatorCamera) is in Scene.cs.
using UnityEngine;

public static partial class Scene
{
    static void BuildCamera()
    {
        // ButtonsCheck and the menus clear CameraController.isScrolling when they close the build
        // menu or the research menu: those are the panels (with their lists) the pointer scrolls over.
        gameMenu.GameMenu.AddComponent<HoverScrollDisable>();
        canvas.Find("ResearchesMenu").gameObject.AddComponent<HoverScrollDisable>();

        // The spectator camera sits 3 up and 5 behind what it follows: tilt it to look at it.
        spectatorCamera.transform.Find("SpectatorCam").localRotation = Quaternion.Euler(31, 0, 0);
        // Main.MakeSpectatorCam has no caller in the scripts: a HUD button hands the view to the
        // spectator camera, which then follows the queen's seat.
        var spectate = Btn("SpectatorCamButton", hud);
        spectate.onClick.AddPersistentListener(main, "MakeSpectatorCam", main.KingPos);
    }
}
