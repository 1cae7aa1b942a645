/*
 * Checks two core services on a fresh engine: localisation lookup in the current language, and a
 * save and load round trip through a file under the per-test data folder.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class CoreTests : Fresh
{
    [Fact]
    public void LocalisationGivesTheKeysTextInTheCurrentLanguage()
    {
        Localisation.language = Localisation.Language.en;
        Assert.Equal("Next", Localisation.GetLocalisedValue("Next"));
        Localisation.language = Localisation.Language.ru;
        Assert.Equal("Далее", Localisation.GetLocalisedValue("Next"));
        // An unknown key comes back as the key itself, even with Russian selected.
        Assert.Equal("NoSuchKey", Localisation.GetLocalisedValue("NoSuchKey"));
    }

    [Fact]
    public void SaveAndLoadRoundTripVectorsAndQuaternions()
    {
        var go = new GameObject("SerializationManager");
        var sm = go.AddComponent<SerializationManager>();
        // Save is expected to fire its "SaveLoad" trigger on this animator.
        sm.SaveAnimator = go.AddComponent<Animator>();
        var data = new SaveData { CamPos = new Vector3(1, 2, 3), CamRot = Quaternion.Euler(10, 20, 30), Waves = 4 };

        Assert.True(SerializationManager.Save("Test", data));
        // Save("Test") is expected to write saves/Test.save under the per-test DataPath.
        var back = (SaveData)SerializationManager.Load(Path.Combine(DataPath, "saves", "Test.save"));

        Assert.Equal(new Vector3(1, 2, 3), back.CamPos);
        // Compared by angle, within 0.01 degrees, rather than by exact components.
        Assert.True(Quaternion.Angle(Quaternion.Euler(10, 20, 30), back.CamRot) < 0.01f);
        Assert.Equal(4, back.Waves);
        Assert.Contains("SaveLoad", sm.SaveAnimator.triggered);
        // Loading a file that does not exist gives null.
        Assert.Null(SerializationManager.Load(Path.Combine(DataPath, "saves", "Missing.save")));
    }
}
