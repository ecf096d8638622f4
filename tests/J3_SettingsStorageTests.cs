/*
 * Checks that Storage writes its Settings to a data file under the test's folder and reads them
 * back after a Restart. The first assertions pin the defaults: level 0, intro on, sound volume 9.
 * A second Storage object destroys itself and leaves the first as the instance.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class J3_SettingsStorageTests : EngineTest
{
    [Fact]
    public void J3_Settings_storage_saves_and_loads_back_after_a_restart()
    {
        Settings settings = Storage.Instance.Settings;
        Assert.Equal(0, settings.CurrentLevel);
        Assert.Equal(1, settings.PlayIntro);
        Assert.Equal(9, settings.SoundVolume);

        settings.CurrentLevel = 4;
        settings.MusicVolume = 2;
        Storage.Instance.Save();
        // Save writes info.dat inside an app folder under the test's own folder, so tests never
        // share saved data.
        Assert.True(File.Exists(Path.Combine(Folder, "ObreVio.app", "info.dat")));

        // Restart clears the scene and the scripts' static fields, so the values read next can
        // only come from the saved file.
        Restart();
        Assert.Equal(4, Storage.Instance.Settings.CurrentLevel);
        Assert.Equal(2, Storage.Instance.Settings.MusicVolume);

        Restart();
        GameObject scene = GameScene.Node("Scene");
        GameScene.Node("SoundSystem", scene).AddComponent<AudioSource>().gameObject.AddComponent<SoundSystem>();
        // The scene's Storage gets blank Settings, yet the saved 4 is expected below. The instance
        // reached first through SoundSystem is the one the scene ends up using.
        GameScene.Node("Storage", scene).AddComponent<Storage>().Settings = new Settings();
        scene.SetActive(true); // SoundSystem.Awake reads Storage.Instance before the scene's Storage wakes
        Assert.Equal(4, Storage.Instance.Settings.CurrentLevel);
    }

    [Fact]
    public void J3_A_second_storage_destroys_itself_and_the_first_stays()
    {
        Storage first = new GameObject("Storage").AddComponent<Storage>();
        Storage second = new GameObject("Storage").AddComponent<Storage>();
        // One frame lets the duplicate's startup run. Unity's == then reports the destroyed
        // duplicate as null.
        Host.Frame();

        Assert.True(second == null);
        Assert.Same(first, Storage.Instance);
    }
}
