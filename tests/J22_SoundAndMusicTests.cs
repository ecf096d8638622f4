/*
 * Tests for the sound system: music fades between tracks, a second music channel runs alongside
 * the first for gas stress and the finale, per-state effect sounds, ambient channels that mute at
 * random, and components that play a sound when touched or told to. The constructor builds a fresh
 * GameScene, keeps its sound system and both music sources, and runs one frame so every component
 * has started before a test acts. Each test then drives the scene through Host, either by sending
 * Unity messages or by running frames for a set time.
 */
using UnityEngine;
using Xunit;

public class J22_SoundAndMusicTests : EngineTest
{
    readonly GameScene scene;
    readonly SoundSystem sound;
    readonly AudioSource music, aux;

    public J22_SoundAndMusicTests()
    {
        scene = new GameScene();
        sound = scene.SoundSystem;
        music = sound.MusicChannel;
        aux = sound.MusicChannelAux;
        Host.Frame();
    }

    /// <summary>
    /// Stops the target's AudioSource first, so the returned isPlaying reflects only this message.
    /// OnCollisionEnter2D gets a collision built from the other object; every other message gets
    /// that object's Collider2D, or null when no object is given, as for a keyframe event.
    /// </summary>
    static bool Sent(Component target, string message, GameObject other)
    {
        AudioSource source = target.GetComponent<AudioSource>();
        source.Stop();
        Host.Send(target.gameObject, message, message == "OnCollisionEnter2D" ? Host.Collision(other) : (object)other?.GetComponent<Collider2D>());
        return source.isPlaying;
    }

    [Fact]
    public void J22_PlayMusic_fades_the_current_track_out_and_the_next_in_at_the_music_volume()
    {
        // Volume 0.05 after 1 s and 0.5 after 11 s shows a fade-in from silence that settles at a
        // music volume of 0.5.
        Host.Run(1);
        Assert.Same(sound.MusicGameplay, music.clip);
        Assert.Equal(0.05f, music.volume, 2);
        Host.Run(10);
        Assert.Equal(0.5f, music.volume);
        var trigger = scene.Part<TriggerPlayMusic>();
        trigger.Music = Music.Climax;
        Sent(trigger, "OnTriggerEnter2D", scene.Character.gameObject);
        Host.Run(1);
        // Halfway after 1 s (0.5 to 0.25) means the fade-out takes about 2 s. So after 2.1 s in
        // all, the climax clip has replaced the old one and is only starting to fade in.
        Assert.Equal(0.25f, music.volume, 2);
        Host.Run(1.1f);
        Assert.Same(sound.MusicClimax, music.clip);
        Assert.InRange(music.volume, 0f, 0.01f);
    }

    [Fact]
    public void J22_Gas_stress_adds_the_aux_channel_until_other_music_and_the_finale_takes_over_until_a_fast_fade()
    {
        sound.PlayMusic(Music.GasStress);
        Host.Run(2.1f);
        Assert.Same(sound.MusicGasAmbient, music.clip);
        Assert.Same(sound.MusicGasStress, aux.clip);
        // Gas stress puts the ambient gas track on the main channel and the stress track on the
        // aux channel.
        Assert.Equal(0.105f, aux.volume, 3);
        // Asking for gas stress a second time, and then for gameplay, must stop the aux channel
        // within 0.5 s.
        sound.PlayMusic(Music.GasStress);
        sound.PlayMusic(Music.Gameplay);
        Host.Run(0.5f);
        Assert.False(aux.isPlaying);

        var finale = scene.Part<TriggerPlayFinaleMusic>();
        // The wheel object carries the Box tag. The finale trigger disables its own collider, so
        // it fires only once.
        Sent(finale, "OnTriggerEnter2D", scene.Part<BoxCollider2D>("Wheel", "Box").gameObject);
        Assert.False(finale.collider2D.enabled);
        Host.Run(1);
        Assert.False(music.isPlaying);
        Assert.Same(sound.MusicFinalePartA, aux.clip);
        sound.FadeMusicOutFast();
        Host.Run(0.2f);
        Assert.False(aux.isPlaying);
    }

    [Fact]
    public void J22_State_sounds_and_ambient_channels_follow_their_volumes_and_the_wheelchair_swaps_push_and_pull()
    {
        AudioSource sfx = sound.GetComponent<AudioSource>();
        // A Volume of 0.5 comes out as 0.45 on the source, so state sounds are scaled by 0.9 here.
        sound.SfxFootsteps.Volume = 0.5f;
        sound.InternalUpdate(PlayerState.Running, Vector3.zero);
        Assert.Same(sound.SfxFootsteps.Clip, sfx.clip);
        Assert.Equal(0.45f, sfx.volume);
        sound.InternalUpdate(PlayerState.Landing, Vector3.zero);
        Assert.True(sfx.isPlaying);
        // Landing keeps the running sound going; only Idle stops it.
        sound.InternalUpdate(PlayerState.Idle, Vector3.zero);
        Assert.False(sfx.isPlaying);
        sound.TurnOnWheelchair();
        sound.InternalUpdate(PlayerState.Pulling, Vector3.zero);
        Assert.Same(sound.SfxWheelchair.Clip, sfx.clip);
        // Even with the sound volume at 0, the Jumping state leaves the wheelchair clip in place.
        sound.UpdateSoundVolume(0);
        sound.InternalUpdate(PlayerState.Jumping, Vector3.zero);
        Assert.Same(sound.SfxWheelchair.Clip, sfx.clip);

        var channel = scene.Part<SoundChannel>();
        // With the min, max and peak volumes all at 1 and a fast VolumeSpeed, the channel reaches
        // its target within a second. The 0.45 to 0.5 range shows the ambient volume scaling of
        // that target.
        channel.VolumeMin = channel.VolumeMax = channel.VolumeOnPeriodMax = 1;
        channel.VolumeSpeed = 10;
        sound.allSoundChannels = new[] { channel };
        AudioSource ambient = channel.GetComponent<AudioSource>();
        Host.Run(1);
        Assert.True(ambient.isPlaying);
        Assert.InRange(ambient.volume, 0.45f, 0.5f);
        channel.ChanceToMute = 1;
        channel.MutePeriodMin = channel.MutePeriodMax = 5;
        // ChanceToMute 1 makes a mute certain, and the mute period is 5 s. So after ChanceToMute
        // drops to 0, the target stays at 0 for the next 2 s.
        Assert.True(Host.RunUntil(() => channel.targetVolume == 0, 100));
        channel.ChanceToMute = 0;
        Host.Run(2);
        Assert.Equal(0f, channel.targetVolume);
        sound.UpdateAmbientVolume(0);
        Host.Frame();
        Assert.False(ambient.isPlaying);
    }

    [Fact]
    public void J22_Sound_triggers_play_theirs_for_their_tags_once_where_asked()
    {
        GameObject player = scene.Character.gameObject, box = scene.Part<BoxCollider2D>("Box", "Box").gameObject;
        var enter = scene.Part<TriggerPlaySound>();
        var impact = scene.Part<PlaySoundOnImpact>();
        impact.SoundEffect = impact.GetComponent<AudioSource>();
        var random = scene.Part<PlayRandomSoundOnImpact>();
        random.Source = random.GetComponent<AudioSource>();
        // Both random players draw from a one-item list holding the enter trigger's sound, so any
        // clip they pick is known.
        random.SoundEffects = new[] { enter.Sfx };
        random.IgnorePlayer = true;
        var keyframe = scene.Part<PlaySoundOnKeyframe>();
        keyframe.Source = keyframe.GetComponent<AudioSource>();
        var randomSound = scene.Part<PlayRandomSound>();
        randomSound.Sounds = new[] { enter.Sfx };
        var hinge = scene.Part<HingeSoundEffects>();
        hinge.MyJoint = hinge.gameObject.AddComponent<HingeJoint2D>();
        hinge.MyJoint.connectedBody = scene.Part<Rigidbody2D>("Door");
        Host.Frame();

        // The box does not match the enter trigger's tag, but the player does, and a hit disables
        // the collider.
        Assert.False(Sent(enter, "OnTriggerEnter2D", box));
        Assert.True(Sent(enter, "OnTriggerEnter2D", player));
        Assert.Equal(0.9f, enter.GetComponent<AudioSource>().volume);
        Assert.False(enter.collider2D.enabled);
        Assert.False(Sent(impact, "OnCollisionEnter2D", box));
        Assert.True(Sent(impact, "OnCollisionEnter2D", player));
        // The impact sound plays only for the first player collision.
        Assert.False(Sent(impact, "OnCollisionEnter2D", player));
        Assert.False(Sent(random, "OnCollisionEnter2D", scene.Part<BoxCollider2D>("Slope", "Slope").gameObject));
        // IgnorePlayer rejects the player, the Slope-tagged object is also rejected, and only the
        // box plays a sound.
        Assert.False(Sent(random, "OnCollisionEnter2D", player));
        Assert.True(Sent(random, "OnCollisionEnter2D", box));
        Assert.True(Sent(keyframe, "OnKeyframeReached", null));
        Assert.Same(keyframe.Sound.Clip, keyframe.Source.clip);

        Host.Run(1);
        Assert.True(randomSound.GetComponent<AudioSource>().isPlaying);

        AudioSource creak = hinge.GetComponent<AudioSource>();
        // The clip is cleared before each frame, so only that frame's choice is checked. From
        // rest, a spin of 1 plays nothing. Reversing to -1 plays the left creak, -2 keeps the same
        // direction and plays nothing, and 1 reverses again to play the right creak.
        float[] spins = { 1, -1, -2, 1 };
        AudioClip[] creaks = { null, hinge.SfxLeft.Clip, null, hinge.SfxRight.Clip };
        for (int i = 0; i < spins.Length; i++)
        {
            creak.clip = null;
            hinge.MyJoint.connectedBody.angularVelocity = spins[i];
            Host.Frame();
            Assert.Same(creaks[i], creak.clip);
        }
    }
}
