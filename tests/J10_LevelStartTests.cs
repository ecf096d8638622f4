/*
 * Checks what the first frame after building a scene does at level start: where the character
 * stands, which level instances exist and where, which checkpoint colliders are live, and the
 * music, camera, background and fade. Each test builds a GameScene and may change the level
 * prefabs or the saved settings in Storage before the first Host.Frame. It then inspects the
 * scene, so the start-up work is expected to run on that first frame and to read the settings as
 * they stand at that moment.
 */
using UnityEngine;
using Xunit;

public class J10_LevelStartTests : EngineTest
{
    [Fact]
    public void J10_Level_start_puts_the_character_at_the_checkpoint_and_streams_in_the_next_level()
    {
        var scene = new GameScene();
        Host.Frame();

        // The character stands at x 1 in level 0, and the following level is instanced 20 units
        // further on, at x 20.
        Assert.Equal(new Vector3(1, 0, 0), scene.Character.transform.position);
        Assert.Equal("Level0(Clone)", scene.CurrentLevel.name);
        Assert.Equal("Level1(Clone)", scene.NextLevel.name);
        Assert.Equal(new Vector3(20, 0, 0), scene.NextLevel.transform.position);
        // The current level's checkpoint collider is off so it cannot fire again, while the next
        // level's checkpoint stays armed.
        Assert.False(scene.CurrentLevel.transform.FindChild("Checkpoint").collider2D.enabled);
        Assert.True(scene.NextLevel.transform.FindChild("Checkpoint").collider2D.enabled);
        Assert.Same(scene.SoundSystem.MusicGameplay, scene.SoundSystem.MusicChannel.clip);
        Assert.True(scene.SoundSystem.MusicChannel.isPlaying);
        Assert.InRange(scene.CameraMan.transform.position.x, 1f, 1.3f);
        Assert.Equal(new Vector3(1, 1, 0), scene.Background.transform.position);
        Assert.InRange(scene.Fadeout.color.a, 0.99f, 1f);
        Assert.False(scene.LevelManager.StuntDouble.gameObject.activeSelf);
        Assert.False(scene.Character.Skirt.activeSelf);
    }

    [Theory, InlineData(1, 8f), InlineData(2, 1f)]
    public void J10_A_saved_sub_level_starts_at_its_sub_checkpoint_with_its_objects_switched(int subLevel, float startX)
    {
        var scene = new GameScene();
        GameObject level = scene.Levels[1];
        // Adds to level 1 a sub checkpoint at x 8, a wall for it to switch off and a hidden bridge
        // for it to switch on when that sub level is restored.
        GameObject sub = GameScene.Node("SubCheckpoint", level, 8, 0), wall = GameScene.Node("Wall", level), bridge = GameScene.Hidden("Bridge", level);
        sub.AddComponent<BoxCollider2D>();
        sub.AddComponent<OnSubCheckpointInitDisableObjects>().ObjectsToDisable = new[] { wall };
        sub.AddComponent<OnSubCheckpointInitEnableObjects>().ObjectsToEnable = new[] { bridge };
        level.transform.FindChild("Checkpoint").GetComponent<Checkpoint>().SubLevelCheckpoints = new[] { sub.AddComponent<CheckpointSubLevel>() };
        // The saved settings are edited before the first frame, so start-up reads level 1, the
        // given sub level and character 1 from them.
        Settings saved = Storage.Instance.Settings;
        saved.CurrentLevel = 1;
        saved.CurrentSubLevel = subLevel;
        saved.CharacterId = 1;
        Host.Frame();

        Assert.Equal(new Vector3(startX, 0, 0), scene.Character.transform.position);
        Transform current = scene.CurrentLevel.transform;
        // With sub level 1 the sub checkpoint and the wall go inactive and the bridge active; with
        // sub level 2 the character starts at x 1 instead and all three keep their authored state,
        // with only one sub checkpoint listed.
        Assert.Equal(subLevel == 1, !current.FindChild("SubCheckpoint").gameObject.activeSelf);
        Assert.Equal(subLevel == 1, !current.FindChild("Wall").gameObject.activeSelf);
        Assert.Equal(subLevel == 1, current.FindChild("Bridge").gameObject.activeSelf);
        // Either saved sub level brings the climax music, and character 1 shows skirt and hair on
        // both the character and the stunt double, unlike the plain start above.
        Assert.Same(scene.SoundSystem.MusicClimax, scene.SoundSystem.MusicChannel.clip);
        Assert.True(scene.Character.Skirt.activeSelf && scene.Character.Hair.activeSelf);
        Assert.True(scene.LevelManager.StuntDouble.Skirt.activeSelf);
    }

    [Theory, InlineData(10, "Level11(Clone)", null), InlineData(11, null, "IntroCinematics")]
    public void J10_The_last_level_streams_nothing_after_it_and_a_level_past_10_asks_for_the_cinematics(int level, string next, string loaded)
    {
        var scene = new GameScene(12);
        Storage.Instance.Settings.CurrentLevel = level;
        Host.Frame();

        // With level 10 saved, Level11 is streamed in after it; with level 11 saved nothing is,
        // and Host.LevelLoaded names the cinematics scene asked for.
        Assert.Equal(next, scene.NextLevel == null ? null : scene.NextLevel.name);
        Assert.Equal(loaded, Host.LevelLoaded);
    }
}
