/*
 * Checks the death sequence: the character is swapped for a ragdoll that takes its pose and
 * velocity, time slows, the screen fades, the music drops and the character respawns at the
 * level's checkpoint. It also checks the delayed kill by poison and the kill by explosion.
 * Host.Run and Host.Frames advance the scene between steps, so each assertion holds at a stated
 * moment.
 */
using UnityEngine;
using Xunit;

public class J12_DeathTests : EngineTest
{
    [Fact]
    public void J12_A_killed_character_falls_as_a_ragdoll_and_comes_back_at_the_checkpoint_after_the_fade()
    {
        var scene = new GameScene();
        Storage.Instance.Settings.CharacterId = 1;
        Host.Run(5);
        CharacterBehaviour character = scene.Character;
        var mortal = character.GetComponent<MortalBehaviour>();
        character.transform.position = new Vector3(5, 0, 0);
        scene.Body.velocity = new Vector2(2, 1);

        // Killing twice must leave one ragdoll: the second Kill is expected to do nothing.
        mortal.Kill();
        GameObject ragdoll = scene.Ragdoll;
        mortal.Kill();

        Assert.Same(ragdoll, scene.Ragdoll);
        Assert.False(character.gameObject.activeSelf);
        Transform head = ragdoll.transform.FindChild("Head");
        // The head bone's position and the body's (2, 1) velocity pass to the ragdoll's head,
        // which is left to physics with its hinge on.
        Assert.Equal(mortal.HeadBone.position, head.position);
        Assert.Equal(new Vector2(2, 1), head.rigidbody2D.velocity);
        Assert.False(head.rigidbody2D.isKinematic);
        Assert.True(head.GetComponent<HingeJoint2D>().enabled);
        Assert.True(ragdoll.transform.FindChild("Skirt").gameObject.activeSelf);
        Assert.True(ragdoll.transform.FindChild("HairLeft").gameObject.activeSelf);
        Assert.Equal(0.1f, Time.timeScale, 4);
        Assert.False(scene.InputController.AllowPauseMenu);
        Assert.True(scene.SoundSystem.DeathCueSource.isPlaying);

        // Halfway through the fade the cover is about half opaque and the music close to silent;
        // after 2.02 more the respawn has happened.
        Host.Run(2);
        Assert.InRange(scene.Fadeout.color.a, 0.45f, 0.55f);
        Assert.True(scene.SoundSystem.MusicChannel.volume < 0.01f);
        Host.Run(2.02f);

        // Both the ragdoll and the old character were destroyed, by Unity's null test, and a new
        // character stands at x 1 in level 0 with normal time and the pause menu allowed again.
        Assert.True(ragdoll == null && character == null);
        Assert.Equal(new Vector3(1, 0, 0), scene.Character.transform.position);
        Assert.Equal("Level0(Clone)", scene.CurrentLevel.name);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(scene.InputController.AllowPauseMenu);
        Assert.InRange(scene.Fadeout.color.a, 0.99f, 1f);
    }

    [Theory, InlineData("Poisoned", 150), InlineData("Jumping", 1)]
    public void J12_Poison_kills_after_3_s_in_the_Poisoned_state_or_at_once_in_a_jump(string state, int frames)
    {
        var scene = new GameScene();
        Host.Run(5);

        scene.LevelManager.KillByPoison();
        Assert.True(Host.TriggerSet(scene.Animator, "TriggerPoisoned"));
        scene.Play(state);
        // One frame short of the count there is still no ragdoll, so the kill must land exactly on
        // the last frame.
        Host.Frames(frames - 1);
        Assert.Null(scene.Ragdoll);
        Host.Frame();
        Assert.NotNull(scene.Ragdoll);
    }

    [Fact]
    public void J12_An_explosion_throws_the_character_away_from_it_and_kills_it()
    {
        var scene = new GameScene();
        Host.Frame();

        // An explosion from direction (0, -1) with strength 2 is expected to leave the ragdoll's
        // body moving at (2, 2).
        scene.LevelManager.HitCharacterWithExplosion(new Vector2(0, -1), 2);

        Assert.Equal(new Vector2(2, 2), scene.Ragdoll.transform.FindChild("Body").rigidbody2D.velocity);
    }
}
