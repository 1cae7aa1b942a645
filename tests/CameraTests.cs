/*
 * Drives the game through Host commands and Input.Tap, with Host.Wait advancing time, then checks
 * the camera rig made of CameraController's Point and ZoomPoint, the spectator camera, and turret
 * control. Every test reaches Play() first, either directly or through TakeBallista, and ends with
 * NoErrors(). The turret tests share TakeBallista, which places a ballista at a fixed world point
 * and then clicks it to take control. Zoom is the world distance from ZoomPoint to Point, so where
 * the wheel must have no effect, the checks compare it only to 3 decimal places.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>J21: the camera rig (CameraController), the lists that keep the wheel, V twice and the spectator camera.</summary>
public class CameraTests : Fresh
{

    static CameraController Cam => CameraController.Ins;
    static float Zoom => Vector3.Distance(Cam.ZoomPoint.position, Cam.Point.position);

    [Fact]
    public void WheelOrbitKeysAndVTwiceMoveTheViewAndTheSpectatorFollowsAUnit()
    {
        Play();
        var zoom = Zoom;
        Host.Execute("scroll 0.2");
        // A positive scroll of 0.2 has to bring ZoomPoint closer by more than one whole unit.
        Assert.True(Zoom < zoom - 1);

        // Over the build menu the wheel does not zoom.
        Host.Execute("press ClosedMenuBatton1");
        // With the pointer hovering over GameMenu, the same scroll must leave the distance
        // unchanged.
        Host.Execute("hover GameMenu");
        zoom = Zoom;
        Host.Execute("scroll 0.2");
        Assert.Equal(zoom, Zoom, 3);
        Host.Execute("leave GameMenu");

        // Mouse2 is held for a second before the pointer moves to x 1060; the test expects this to
        // turn Point's yaw to between 15 and 25 degrees.
        Host.Execute("hold Mouse2");
        Host.Wait(1);
        Host.Execute("mouse 1060 540");
        Host.Execute("release Mouse2");
        Assert.InRange(Cam.Point.eulerAngles.y, 15, 25);

        Host.Execute("hold E");
        Host.Wait(0.5f);
        Host.Execute("release E");
        Host.Execute("hold D");
        Host.Wait(0.5f);
        Host.Execute("release D");
        // The test expects E and D together to leave Point above y 5 and past x 2; the position is
        // printed if the check fails.
        Assert.True(Cam.Point.position.y > 5 && Cam.Point.position.x > 2, Cam.Point.position.ToString());

        // V twice within a second, each in a frame that takes time (an input command's frame takes none).
        Input.Tap(KeyCode.V);
        Host.Wait(0.02f);
        Input.Tap(KeyCode.V);
        Host.Wait(0.5f);
        // V twice resets the rig: Point goes back to the origin and ZoomPoint to the local offset
        // (0,10,-9).
        Assert.Equal(Vector3.zero, Cam.Point.position);
        Assert.Equal(new Vector3(0, 10, -9), Cam.ZoomPoint.localPosition);

        var bee = Main.Ins.Bees[0].transform;
        Main.Ins.MakeSpectatorCam(bee);
        bee.position += new Vector3(4, 0, 0);
        Host.Wait(0.1f);
        // Exact equality: after 0.1 s the spectator camera must sit exactly on the bee's moved
        // position.
        Assert.Equal(bee.position, Main.Ins.SpectatorCamera.transform.position);
        Assert.Equal("SpectatorCam", Camera.main.name);
        NoErrors();
    }

    [Fact]
    public void VTwiceEndsTheSpectatorViewAndGivesBackTheMainCamera()
    {
        Play();
        Host.Execute("press SpectatorCamButton");
        Host.Wait(1);
        Assert.Equal("SpectatorCam", Camera.main.name);
        // Two V key commands back to back still have to count as V twice.
        Host.Execute("key V");
        // Offset (0,3,-2.7) is 0.3 times the (0,10,-9) rest offset and (0,30,-27) below is 3 times
        // it, so the direction of view stays the same and only the distance changes.
        Host.Execute("key V");
        Host.Wait(2);
        Assert.Equal("Main Camera", Camera.main.name);
        // The main camera comes back at world (0,10,-9).
        Assert.Equal(new Vector3(0, 10, -9), Camera.main.transform.position);
        NoErrors();
    }

    [Fact]
    public void APanThatWouldLeaveTheSquareIsDroppedWhole()
    {
        Play();
        // The test expects the square to end just past x 149.5: a pan toward +x, whether by the D
        // key or by the mouse at the right edge (x 1915), is dropped whole rather than clamped.
        // Only the left-edge pan at x 5 moves Point, and it must go below 145.
        Cam.Point.position = new Vector3(149.5f, 0, 0);

        Host.Execute("hold D");
        Host.Wait(0.5f);
        Host.Execute("release D");
        Assert.Equal(149.5f, Cam.Point.position.x);

        Host.Execute("mouse 1915 540");
        Host.Wait(0.5f);
        Assert.Equal(149.5f, Cam.Point.position.x);

        Host.Execute("mouse 5 540");
        Host.Wait(0.5f);
        Assert.True(Cam.Point.position.x < 145);
        NoErrors();
    }

    [Fact]
    public void TheWheelStopsZoomingInBelowTheNearLimitAndOutBeyondTheFarLimit()
    {
        Play();
        Cam.ZoomPoint.localPosition = new Vector3(0, 3, -2.7f);
        var near = Zoom;
        // MaxMinZoom.x acts as the near limit and .y as the far limit. At each limit, the wheel
        // must refuse to go further while still moving back the other way.
        Assert.True(near < Cam.MaxMinZoom.x);
        Host.Execute("scroll 0.1");
        Assert.Equal(near, Zoom, 3);
        Host.Execute("scroll -0.1");
        Assert.True(Zoom > near);

        Cam.ZoomPoint.localPosition = new Vector3(0, 30, -27);
        var far = Zoom;
        Assert.True(far > Cam.MaxMinZoom.y);
        Host.Execute("scroll -0.1");
        Assert.Equal(far, Zoom, 3);
        Host.Execute("scroll 0.1");
        Assert.True(Zoom < far);
        NoErrors();
    }

    // ---- J19: turret control ----

    /// <summary>A ballista placed from the build menu on a free cell (instant building), then
    /// selected by a click: the player holds it.</summary>
    TurretFPSControl TakeBallista()
    {
        Play();
        Host.Execute("hold LeftShift");
        Host.Execute("key F3");
        Host.Execute("release LeftShift");
        Host.Execute("click right");
        Host.Execute("press DefenceTab");
        Host.Execute("press CustomPan/BuildButton(Clone)");
        // Turns the world cell (3.46,0,-2) into screen pixels. Invariant formatting with "0"
        // rounds to whole pixels and keeps the command text free of culture-specific separators.
        var p = Camera.main.WorldToScreenPoint(new Vector3(3.46f, 0, -2));
        Host.Execute(System.FormattableString.Invariant($"mouse {p.x:0} {p.y:0}"));
        Host.Wait(0.1f);
        // The first click places the ballista. The second click, after half a second, selects it.
        Host.Execute("click");
        Host.Wait(0.5f);
        Host.Execute("click");
        Host.Wait(0.1f);
        return Main.Ins.CurrentTurret;
    }

    /// <summary>
    /// Treats the turret's first HideObjects entry as the part that must be hidden while the turret
    /// is held.
    /// </summary>
    static GameObject Hood(TurretFPSControl t) => t.HideObjects[0];

    [Fact]
    public void J19_ASelectedTurretTakesTheViewAimsFiresZoomsAndVTwiceGivesItBack()
    {
        var t = TakeBallista();
        Assert.NotNull(t);
        Assert.Same(t.TurretCameraPosition, Camera.main.transform.parent.parent);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(GameMenuController.Ins.GameMenu.activeSelf);
        Assert.False(Hood(t).activeSelf);
        Assert.True(Main.Ins.Pricel.activeSelf);

        var yaw = t.HorizotalHinge.eulerAngles.y;
        Host.Execute("mouse 1060 540");
        // Mathf.DeltaAngle measures the yaw change across the 0/360 wrap.
        Assert.InRange(Mathf.DeltaAngle(yaw, t.HorizotalHinge.eulerAngles.y), 15, 25);

        // A shot: a bolt leaves and the view shakes; fire again while it reloads: the icon shows.
        var perlin = Main.Ins.TurretCameraCineMachine.GetCinemachineComponent<Cinemachine.CinemachineBasicMultiChannelPerlin>();
        Host.Execute("key Space");
        Assert.Single(Main.Ins.ShotFolder.GetComponentsInChildren<Bolt>());
        // The shake amplitude is 2 right after the shot and must drop back to 0 within about 0.6
        // s.
        Assert.Equal(2, perlin.m_AmplitudeGain);
        Host.Wait(0.1f);
        // Firing during the reload shows the Ammo icon and must not add a second bolt.
        Host.Execute("click");
        Assert.True(ReloadIcon.Ins.Ammo.activeSelf);
        Assert.Single(Main.Ins.ShotFolder.GetComponentsInChildren<Bolt>());
        Host.Wait(0.5f);
        Assert.Equal(0, perlin.m_AmplitudeGain);

        var lens = Main.Ins.TurretCameraCineMachine;
        Host.Execute("hold Mouse1");
        Host.Wait(0.5f);
        // Holding Mouse1 narrows the field of view below 45; releasing it widens the view back
        // past 55.
        Assert.True(lens.m_Lens.FieldOfView < 45, lens.m_Lens.FieldOfView.ToString());
        Host.Execute("release Mouse1");
        Host.Wait(0.5f);
        Assert.True(lens.m_Lens.FieldOfView > 55, lens.m_Lens.FieldOfView.ToString());

        Input.Tap(KeyCode.V);
        Host.Wait(0.02f);
        Input.Tap(KeyCode.V);
        Host.Wait(0.1f);
        Assert.Null(Main.Ins.CurrentTurret);
        Assert.Same(Cam.Point, Camera.main.transform.parent.parent);
        Assert.Equal(new Vector3(0, 10, -9), Camera.main.transform.parent.localPosition);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Hood(t).activeSelf);
        Assert.False(Main.Ins.Pricel.activeSelf);
        NoErrors();
    }

    [Fact]
    public void AtTripleSpeedAFreeBoltFliesAndExpiresInGameTime()
    {
        TakeBallista();
        Host.Execute("press GameSpeed");
        Host.Execute("press GameSpeed");
        // Two presses of GameSpeed give a time scale of 3.
        Assert.Equal(3, Time.timeScale);
        Host.Execute("key Space");
        var bolt = Main.Ins.ShotFolder.GetComponentInChildren<Bolt>();
        var start = bolt.transform.position;
        // One second at speed 3 is three seconds of game time: 150 units at 50 a second; its six
        // seconds of flight end after two.
        Host.Wait(1);
        Assert.InRange(Vector3.Distance(start, bolt.transform.position), 140, 160);
        // By now 2.1 s of real time have passed, which is 6.3 s of game time and past the bolt's
        // six seconds of flight.
        Host.Wait(1.1f);
        // A destroyed Unity object converts to false.
        Assert.False(bolt);
        NoErrors();
    }

    [Fact]
    public void ATurretTakenWhileItAimsUpwardKeepsItsPitch()
    {
        Play();
        Host.Execute("hold LeftShift");
        Host.Execute("key F2");
        Host.Execute("key F3");
        Host.Execute("release LeftShift");
        Host.Execute("press ClosedMenuBatton1");
        PlaceFromMenu("DefenceTab", "Machinegun");
        var gun = Main.Ins.BuildingFolder.GetComponentInChildren<TurretFPSControl>();
        Assert.True(PointAt(gun.gameObject, 5));
        Host.Execute("click");
        Host.Wait(0.1f);
        Assert.Same(gun, Main.Ins.CurrentTurret);
        // The mouse raises the barrel; V twice gives the gun back and a click takes it again.
        Host.Execute(System.FormattableString.Invariant($"mouse {Input.mousePosition.x:0} {Input.mousePosition.y + 100:0}"));
        var pitch = Mathf.DeltaAngle(0, gun.VetricalHinge.eulerAngles.x);
        Assert.True(pitch < -10, pitch.ToString());
        Input.Tap(KeyCode.V);
        Host.Wait(0.02f);
        Input.Tap(KeyCode.V);
        Host.Wait(0.02f);
        Assert.True(PointAt(gun.gameObject, 5));
        Host.Execute("click");
        Host.Wait(0.1f);
        Assert.Same(gun, Main.Ins.CurrentTurret);
        // Taking the gun again must keep the raised pitch to within 3 degrees.
        Assert.InRange(Mathf.DeltaAngle(0, gun.VetricalHinge.eulerAngles.x), pitch - 3, pitch + 3);
        NoErrors();
    }

    /// <summary>The turret's death calls LoseControl; a load calls LoseControlWithoutSound (called
    /// here alone: the load then puts the view where the save says).</summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LosingTheTurretPutsTheViewAndItsHiddenPartsBack(bool death)
    {
        var t = TakeBallista();
        // PreviousCamPos holds the rig's offset from before the turret took the view; here that is
        // the rest offset.
        var before = Main.Ins.PreviousCamPos;
        Assert.Equal(new Vector3(0, 10, -9), before);
        // Damage of 10000 is used as a certain kill.
        if (death) t.GetComponent<HP>().Damage(10000);
        else t.LoseControlWithoutSound();
        Host.Wait(0.1f);

        Assert.Null(Main.Ins.CurrentTurret);
        Assert.False(t.Working);
        var rig = Camera.main.transform.parent;
        Assert.Same(Cam.Point, rig.parent);
        Assert.Equal(before, rig.localPosition);
        // The rig's local x angle must come back to 45 degrees.
        Assert.Equal(45, rig.localEulerAngles.x, 3);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(Main.Ins.Pricel.activeSelf);
        // Only checked if the turret object still exists, since its death may have destroyed it.
        if (t) Assert.True(Hood(t).activeSelf);
        // The unequip sound plays only on the death path, which goes through LoseControl.
        Assert.Equal(death, SoundManager.SM.WeaponUnEquip.isPlaying);
        NoErrors();
    }
}
