// The turret control part of SampleScene (issue 8, J19): each turret's TurretFPSControl (where the
// camera sits, the hinges the mouse turns, the hood that hides while the player is inside, and its
// fire events wired to the turret's shoot script), and Main's turret camera: the Cinemachine virtual
// camera whose lens the right button zooms and whose noise CinemachineShake turns up on a shot. The
// sight (Pricel) and the reload icon (ReloadIcon) are in Scene.cs's HUD. The turrets' weapons and
// hinges come from the war part (Scene.War.cs); this part only adds the control to their finals.
using Cinemachine;
using UnityEngine;

public static partial class Scene
{
    /// <summary>The turrets the player can take over, with the method their fire input calls and
    /// the one its release calls. The S1's launcher (C1SearchShot) has no TFC and no public shot,
    /// and the radar no weapon: they get no control.</summary>
    static readonly (string name, string shoot, string stop)[] ControlledTurrets =
    {
        ("Ballista", "Shoot", null),
        ("Machine gun", "ShootManual", "StopShoot"),
        ("Minigun", "ShootManual", "StopShoot"),
        ("Sting", "Shoot", null),
        ("Khvacha", "Shoot", null),
        ("Werfer", "Shoot", null),
        ("Howitzer", "Shoot", null),
    };

    /// <summary>Adds a TurretFPSControl to each controlled turret's final prefab. Runs in the asset
    /// build, after the buildings and their weapons are made (BuildHiveBuildings).</summary>
    static void BuildTurretControls()
    {
        foreach (var (name, shoot, stop) in ControlledTurrets)
        {
            if (!constractions.TryGetValue(name, out var c) || c.FinalPref == null) continue;
            var g = c.FinalPref;
            var down = g.transform.Find("HingeDown");
            var turret = down ? down.Find("HingeTurret") : null;
            if (!turret) continue;
            MonoBehaviour weapon = (MonoBehaviour)g.GetComponent<BalistaSearchShot>() ?? (MonoBehaviour)g.GetComponent<BoforsSearchShot>()
                ?? (MonoBehaviour)g.GetComponent<PVOSearchShot>() ?? g.GetComponent<K52SearchShot>();
            if (!weapon) continue;

            var tfc = g.AddComponent<TurretFPSControl>();
            tfc.HorizotalHinge = down;
            tfc.VetricalHinge = turret;
            tfc.sensX = tfc.sensY = 100;
            // The camera sits above and behind the barrel and looks where the shots fly: the
            // ballista's bolt leaves from its hinge's back, the others' shots along its forward.
            // Looking out of the back, a raised view is a lowered hinge: inver flips the mouse's
            // pitch and the clamp turns round (the view goes 60 degrees up and 20 down).
            bool back = weapon is BalistaSearchShot;
            tfc.inver = back ? -1 : 1;
            tfc.YClamp = back ? new Vector2(-20, 60) : new Vector2(-60, 20);
            var eye = Child("TurretCameraPosition", turret, new Vector3(0, 0.6f, back ? 1.5f : -1.5f));
            eye.transform.localRotation = Quaternion.Euler(0, back ? 180 : 0, 0);
            tfc.TurretCameraPosition = eye.transform;
            // The hood over the gunner's seat would fill the view from inside: it hides while the
            // player holds the turret.
            var hood = Child("Hood", turret, new Vector3(0, 0.4f, back ? 1f : -1f));
            Mesh(hood, "Hood");
            tfc.HideObjects = new[] { hood };

            tfc.ShootMethod.AddPersistentListener(weapon, shoot);
            if (stop != null) tfc.StopShootMethod.AddPersistentListener(weapon, stop);
            if (weapon is BoforsSearchShot) tfc.UpdateShootMethod.AddPersistentListener(weapon, "ShootSoundMinigun");
            switch (weapon)
            {
                case BalistaSearchShot b: b.TFC = tfc; break;
                case BoforsSearchShot b: b.TFC = tfc; break;
                case PVOSearchShot p: p.TFC = tfc; break;
                case K52SearchShot k: k.TFC = tfc; break;
            }
            // Selecting the turret (SotaSpec.Choosed) takes control through its TFC.
            g.GetComponent<SotaSpec>().TFC = tfc;
        }
    }

    /// <summary>Main's turret camera: a virtual camera on the camera rig, so it goes into the turret
    /// with the rig; its lens starts at the main camera's 60 degrees and its noise at rest.</summary>
    static void BuildTurretScene()
    {
        var rig = pointCamera.transform.Find("CameraController");
        var cam = Child("TurretCamera", rig);
        var vcam = cam.AddComponent<CinemachineVirtualCamera>();
        vcam.m_Lens.FieldOfView = 60;
        vcam.AddCinemachineComponent<CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain = 0;
        cam.AddComponent<CinemachineShake>();
        main.TurretCameraCineMachine = vcam;
        main.TurretCamera = cam.transform;
    }
}
