using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>J26: the pieces only a scene places run on the objects that carry them.</summary>
public class PiecesTests : Fresh
{

    [Fact]
    public void SettingsPagesSwitchTheSeaFollowsTheCameraAndADeadHornetSinksWithASplashThatExpires()
    {
        Host.Start();
        Host.Wait(0.5f);

        // The settings panel shows one page at a time, the sound page first.
        Host.Execute("press SettingsButton");
        Assert.Contains("SoundPage/SliderMaster", Host.Screen());
        Assert.DoesNotContain("togCloud", Host.Screen());
        Host.Execute("press GraphicsTab");
        Assert.Contains("GraphicsPage/togCloud: on", Host.Screen());
        Assert.DoesNotContain("SliderMaster", Host.Screen());
        Host.Execute("press BackButton");
        Host.Execute("press ProdB");
        Host.Wait(1);

        // The sea surface stays under the camera, at the sea's height.
        Host.Execute("hold D");
        Host.Wait(1);
        Host.Execute("release D");
        var cam = Camera.main.transform.position;
        var sea = Host.FindUI("AmbientOcean").transform.position;
        Assert.True(cam.x > 5, cam.ToString());
        Assert.Equal((cam.x, Waves.Wav.Ocean.position.y, cam.z), (sea.x, sea.y, sea.z));

        // A hornet killed over the sea falls, then sinks slowly once in the deep water; its splash
        // is gone after its second.
        var hornet = Object.Instantiate(Waves.Wav.Hornet, new Vector3(30, 6, 30), Quaternion.identity, Waves.Wav.EnemieFolder);
        Host.Wait(0.1f);
        hornet.GetComponent<HP>().Damage(10000);
        for (int i = 0; i < 150 && !Host.Objects("WaterExplFX").Contains("ShotFolder/WaterExplFX"); i++) Host.Wait(0.02f);
        Assert.Contains("ShotFolder/WaterExplFX", Host.Objects("WaterExplFX"));
        Host.Wait(0.5f);
        float before = hornet.transform.position.y;
        Host.Wait(1);
        float sunk = before - hornet.transform.position.y;
        Assert.True(sunk > 0.5f && sunk < 2.5f, sunk.ToString());
        Host.Wait(0.6f);
        Assert.Empty(Host.Objects("WaterExplFX"));
        Assert.DoesNotContain(log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
    }
}
