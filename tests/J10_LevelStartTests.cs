using UnityEngine;
using Xunit;

public class J10_LevelStartTests : EngineTest
{
    [Fact]
    public void J10_Level_start_puts_the_character_at_the_checkpoint_and_streams_in_the_next_level()
    {
        var scene = new GameScene();
        Host.Frame();

        Assert.Equal(new Vector3(1, 0, 0), scene.Character.transform.position);
        Assert.Equal("Level0(Clone)", scene.CurrentLevel.name);
        Assert.Equal("Level1(Clone)", scene.NextLevel.name);
        Assert.Equal(new Vector3(20, 0, 0), scene.NextLevel.transform.position);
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
}
