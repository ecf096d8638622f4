/*
 * Drives checkpoint triggers by hand and checks the level change, the sub-level counter and what
 * reaches storage. Enter sends OnTriggerEnter2D with a chosen collider to a named child of a level
 * instance, in place of a physics contact. Saved restarts and builds a new Storage, so the values
 * read back are those that were persisted, not those held by the live settings object.
 */
using UnityEngine;
using Xunit;

public class J11_CheckpointTests : EngineTest
{
    static void Enter(GameObject level, string part, Collider2D collider)
    {
        Host.Send(level.transform.FindChild(part).gameObject, "OnTriggerEnter2D", collider);
    }

    static Settings Saved()
    {
        Restart();
        return new GameObject("Storage").AddComponent<Storage>().Settings;
    }

    [Fact]
    public void J11_Entering_the_next_checkpoint_saves_the_level_drops_the_old_one_and_switches_the_music()
    {
        var scene = new GameScene();
        Host.Frame();
        GameObject level0 = scene.CurrentLevel, level1 = scene.NextLevel;

        Enter(level1, "Checkpoint", scene.Character.collider2D);
        Host.Run(0.1f);

        // A destroyed Unity object compares equal to null, so this checks that level 0 was
        // destroyed once the player reached level 1's checkpoint.
        Assert.True(level0 == null);
        Assert.Same(level1, scene.CurrentLevel);
        Assert.Equal("Level2(Clone)", scene.NextLevel.name);
        // Levels are 20 units apart, so level 2 streams in at 2 × 20 = 40.
        Assert.Equal(new Vector3(40, 0, 0), scene.NextLevel.transform.position);
        Assert.False(level1.transform.FindChild("Checkpoint").collider2D.enabled);
        Assert.Same(scene.SoundSystem.MusicClimax, scene.SoundSystem.MusicChannel.clip);
        Settings saved = Saved();
        Assert.Equal(1, saved.CurrentLevel);
        Assert.Equal(1, saved.MaxLevelReached);
    }

    [Fact]
    public void J11_A_sub_checkpoint_saves_the_next_sub_level_until_the_next_checkpoint_resets_it_and_the_furthest_level_stays()
    {
        var scene = new GameScene();
        GameScene.Node("SubCheckpoint", scene.Levels[0], 8, 0).AddComponent<BoxCollider2D>().gameObject.AddComponent<CheckpointSubLevel>();
        // The furthest level is raised to 5 first, so moving on to level 1 must not lower it.
        Storage.Instance.Settings.MaxLevelReached = 5;
        Host.Frame();

        Enter(scene.CurrentLevel, "SubCheckpoint", scene.Character.collider2D);
        Assert.False(scene.CurrentLevel.transform.FindChild("SubCheckpoint").collider2D.enabled);
        // Passing the sub checkpoint disables its collider and counts the sub level up from 0 to
        // 1; the next level's checkpoint resets it to 0.
        Assert.Equal(1, Storage.Instance.Settings.CurrentSubLevel);
        Enter(scene.NextLevel, "Checkpoint", scene.Character.collider2D);
        Settings saved = Saved();
        Assert.Equal(1, saved.CurrentLevel);
        Assert.Equal(0, saved.CurrentSubLevel);
        Assert.Equal(5, saved.MaxLevelReached);
    }

    [Fact]
    public void J11_Only_the_player_triggers_checkpoints()
    {
        var scene = new GameScene();
        GameScene.Node("SubCheckpoint", scene.Levels[0], 8, 0).AddComponent<BoxCollider2D>().gameObject.AddComponent<CheckpointSubLevel>();
        Host.Frame();
        // A collider on an object tagged Box, added inside the current level after the first
        // frame.
        Collider2D box = GameScene.Node("Box", scene.CurrentLevel, 3, 0, "Box").AddComponent<BoxCollider2D>();

        Enter(scene.CurrentLevel, "SubCheckpoint", box);
        Enter(scene.NextLevel, "Checkpoint", box);

        // Neither trigger moved the level or sub level on, and the next checkpoint is still armed.
        Assert.Equal(0, scene.LevelManager.CurrentLevel);
        Assert.Equal(0, scene.LevelManager.CurrentSubLevel);
        Assert.True(scene.NextLevel.transform.FindChild("Checkpoint").collider2D.enabled);
    }
}
