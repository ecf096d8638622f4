/*
 * Checks the intro cinematic of the menu scene. With PlayIntro on, the menu and its controller
 * stay off while timed hits, sounds, camera shake and animation events play. Afterwards PlayIntro
 * is saved as 0 and the "Main" level is requested. With PlayIntro 0, the menu shows at once with
 * the menu music, and the outfit matches the saved character.
 */
using UnityEngine;
using Xunit;

public class J4_IntroCinematicTests : EngineTest
{
    [Fact]
    public void J4_Intro_plays_its_hits_and_events_then_saves_PlayIntro_0_and_asks_for_Main()
    {
        var scene = new MenuScene(playIntro: true);
        CinematicsSceneBehaviour c = scene.Cinematics;
        Assert.False(c.Menu.activeSelf);
        Assert.False(scene.Controller.enabled);

        // At 6.1 s the first hits are playing, the bag has turned dynamic, the crash sound is set,
        // the shaker is offset and the camera has moved right.
        Host.Run(6.1f);
        Assert.Equal("ManFirstHit", Host.PlayingClip(c.Man.animation));
        Assert.Equal("KidFirstHit", Host.PlayingClip(c.Kid.animation));
        Assert.False(c.Bag.isKinematic);
        Assert.Same(c.FirstCrash.Clip, c.GetComponent<AudioSource>().clip);
        Assert.NotEqual(Vector3.zero, c.Shaker.transform.position);
        Assert.True(scene.Camera.position.x > 0);
        // Half a second later the shake is over and the shaker is back at zero.
        Host.Run(0.5f);
        Assert.Equal(Vector3.zero, c.Shaker.transform.position);

        // The animation events are raised by hand with SendMessage. Each event shows the next
        // crack stage.
        c.Man.SendMessage("OnAnimationEventFrameReached");
        Assert.True(c.Crack.activeSelf);
        Host.Run(2.5f);
        Assert.Equal("ManSecondHit", Host.PlayingClip(c.Man.animation));
        c.Kid.SendMessage("OnAnimationEventFrameReached");
        Assert.True(c.OpenCrack.activeSelf);
        // The second event bursts 10 particles and launches each shard at its own Speed.
        Assert.Equal(10, Host.Emitted(c.ExplosionEffect));
        Assert.Equal(c.Shards[1].Speed, c.Shards[1].rigidbody2D.velocity);
        Assert.True(c.Shards[1].gameObject.activeSelf);
        // The camera no longer moves once the crack has opened.
        Vector3 stopped = scene.Camera.localPosition;
        Host.Run(1);
        Assert.Equal(stopped, scene.Camera.localPosition);
        Assert.Null(Host.LevelLoaded);

        // Keeps running until a level load is requested, with 300 as the limit passed to RunUntil.
        Assert.True(Host.RunUntil(() => Host.LevelLoaded != null, 300));
        Assert.Equal("Main", Host.LevelLoaded);
        // Restart reloads from the file, so this proves PlayIntro 0 was saved, not just set in
        // memory.
        Restart();
        Assert.Equal(0, Storage.Instance.Settings.PlayIntro);
    }

    /// <summary>
    /// Character 0 shows neither skirt nor head gear, and character 1 shows both. The right head
    /// gear stays off in both cases.
    /// </summary>
    [Theory]
    [InlineData(0, false, false)]
    [InlineData(1, true, true)]
    public void J4_With_PlayIntro_0_the_menu_shows_with_the_Menu_music_and_the_saved_character(int character, bool skirt, bool headGear)
    {
        Storage.Instance.Settings.CharacterId = character;
        var scene = new MenuScene();
        CinematicsSceneBehaviour c = scene.Cinematics;
        Assert.True(c.Menu.activeSelf);
        Assert.True(scene.Controller.enabled);
        Assert.Same(scene.Sound.MusicMenu, scene.Sound.MusicChannel.clip);
        Assert.True(scene.Sound.MusicChannel.isPlaying);
        Assert.Equal(skirt, c.Skirt.activeSelf);
        Assert.Equal(headGear, c.HeadGearLeft.activeSelf);
        Assert.False(c.HeadGearRight.activeSelf);
        // With PlayIntro 0, five seconds pass with no intro clip playing and no level load.
        Host.Run(5);
        Assert.Null(Host.PlayingClip(c.Man.animation));
        Assert.Null(Host.LevelLoaded);
    }
}
