/*
 * Tests for gas hazards: a gas cloud that follows the player, gas leaks, gas traps on a timer or
 * blocked by objects, and a trash can that fills with acid. Start builds the scene with a silent
 * GasCloud prefab, and tests that need the character call it first. Poisoned reports whether the
 * character's animator received TriggerPoisoned. Most tests then act through Script, Enter and
 * Body, and check the result after running frames for set times.
 */
using UnityEngine;
using Xunit;
using static Hazards;

public class J24_GasTests : EngineTest
{
    GameScene scene;

    /// <summary>
    /// Poisoning is detected only through the animator trigger, not through a death.
    /// </summary>
    bool Poisoned => Host.TriggerSet(scene.Animator, "TriggerPoisoned");

    void Start()
    {
        scene = new GameScene();
        GameObject prefab = Host.Prefab("GasCloud");
        // The prefab's AudioSource is muted at volume 0, and LevelManager spawns clouds from it.
        prefab.AddComponent<AudioSource>().volume = 0;
        prefab.AddComponent<GasCloudBehaviour>();
        scene.LevelManager.GasCloudPrefab = prefab;
        Host.Frame();
    }

    /// <summary>
    /// Builds the scene, lets the character enter a cloud trigger with the given speed and distance
    /// limit, and returns the spawned cloud. The trigger must disable its collider after firing
    /// once.
    /// </summary>
    Transform Cloud(float speed, bool enforce = true)
    {
        Start();
        var trigger = Script<TriggerGasCloud>(t => { t.Speed = speed; t.EnforceMaxDistance = enforce; });
        Enter(trigger, scene.Character);
        Assert.False(trigger.collider2D.enabled);
        return Object.FindObjectOfType<GasCloudBehaviour>().transform;
    }

    [Fact]
    public void J24_Gas_cloud_starts_21_units_behind_closes_in_and_poisons()
    {
        Transform cloud = Cloud(8);
        // With speed 8 the cloud starts at x -20 and reaches between -9.5 and -9 by the time the
        // player is poisoned. Three seconds later the poison has turned the player into a ragdoll.
        Assert.Equal(new Vector3(-20, 1, 0), cloud.position);
        Assert.True(Host.RunUntil(() => Poisoned, 200));
        Assert.InRange(cloud.position.x, -9.5f, -9f);
        Host.Run(3);
        Assert.NotNull(scene.Ragdoll);
    }

    [Fact]
    public void Cloud_is_held_within_16_units_and_poisons_only_within_10_5()
    {
        Transform cloud = Cloud(0);
        Host.Run(3);
        // At speed 0 the cloud still settles at x -15 within 3 s. It does not poison from there.
        Assert.InRange(cloud.position.x, -15.01f, -14.99f);
        Assert.False(Poisoned);
    }

    [Fact]
    public void Sprint_moves_the_cloud_stop_halts_it_after_4_s_dispose_removes_it()
    {
        Transform cloud = Cloud(1, false);
        scene.Character.transform.position = new Vector3(15, 0, 0);
        Enter(Script<TriggerGasCloudSprint>(s => s.DetectBox = true), Body("Box", "Box"));
        // With the character at x 15, the sprint trigger puts the cloud at -6, 21 units behind.
        // The trigger fires for a box because DetectBox is set.
        Assert.Equal(-6, cloud.position.x);

        Enter(Script<TriggerStopGasCloud>(), scene.Character);
        // The stop trigger leaves the cloud's behaviour enabled for 3.9 s. By 4.1 s the cloud is
        // no longer moving.
        Host.Run(3.9f);
        Assert.True(cloud.GetComponent<GasCloudBehaviour>().enabled);
        Host.Run(0.2f);
        float x = cloud.position.x;
        Host.Run(1);
        Assert.Equal(x, cloud.position.x);

        Enter(Script<TriggerDisposeGasCloud>(), scene.Character);
        Host.Frame();
        Assert.Null(Object.FindObjectOfType<GasCloudBehaviour>());
    }

    [Fact]
    public void Gas_leak_poisons_the_player_and_a_resting_box_stops_it()
    {
        Start();
        var leak = Script<GasLeakBehaviour>(l => l.gasParticleSystem = l.gameObject.AddComponent<ParticleSystem>());
        Collider2D box = Body("Box", "Box");
        // While a box rests in the leak, the particles and sound are off. When the box leaves,
        // both resume, and the player entering is poisoned.
        Enter(leak, box, "OnTriggerStay2D");
        Assert.False(leak.gasParticleSystem.isPlaying || !leak.SoundEffect.mute);
        Enter(leak, box, "OnTriggerExit2D");
        Assert.True(leak.gasParticleSystem.isPlaying && !leak.SoundEffect.mute);
        Enter(leak, scene.Character);
        Assert.True(Poisoned);
    }

    [Fact]
    public void Gas_trap_is_off_while_a_box_or_stone_is_in_it_and_timer_traps_cycle()
    {
        var trap = Script<GasTrapController>(t =>
        {
            t.Particles = t.gameObject.AddComponent<ParticleSystem>();
            t.Trap = Body("TrapZone");
            // TrapDelay 1 makes the trap zone enable about 1 s after the particles start, between
            // 0.9 s and 1.1 s after the box leaves.
            t.TrapDelay = 1;
        });
        Collider2D box = Body("Box", "Box"), stone = Body("Stone", "Projectile");
        Enter(trap, box);
        Assert.False(trap.Particles.isPlaying || trap.Trap.enabled);
        Enter(trap, box, "OnTriggerExit2D");
        Host.Run(0.9f);
        Assert.True(trap.Particles.isPlaying && !trap.Trap.enabled);
        Host.Run(0.2f);
        Assert.True(trap.Trap.enabled);
        // With no delay, a stone passing in and out leaves the trap zone enabled at once.
        trap.TrapDelay = 0;
        Enter(trap, stone);
        Enter(trap, stone, "OnTriggerExit2D");
        Assert.True(trap.Trap.enabled);

        // The timer takes over the same particles and zone. Both start off, and they cycle on at
        // 4.1 s with the zone following 1 s later. At 9.1 s the particles are off while the zone
        // stays on, and by 10.1 s the zone turns off too.
        Script<ParticleSystemTimerBehaviour>(t => { t.Particles = trap.Particles; t.Trap = trap.Trap; });
        Host.Frame();
        Assert.False(trap.Particles.isPlaying || trap.Trap.enabled);
        Host.Run(4.1f);
        Assert.True(trap.Particles.isPlaying && !trap.Trap.enabled);
        Host.Run(1);
        Assert.True(trap.Trap.enabled);
        Host.Run(5);
        Assert.True(!trap.Particles.isPlaying && trap.Trap.enabled);
        Host.Run(1);
        Assert.False(trap.Trap.enabled);
    }

    [Fact]
    public void Trash_can_fills_with_acid_and_poisons_from_level_3_until_it_drains()
    {
        Start();
        var bucket = Script<TrashCanBucketBehaviour>(b => b.AcidCloud = b.gameObject.AddComponent<ParticleSystem>());
        Collider2D drop = Body("Drop", "Particle");
        for (int i = 1; i <= 7; i++)
        {
            Enter(bucket, drop);
            Host.Frame();
            // Only after the fifth drop is the state checked: level 2 is on, level 3 is still off,
            // and the player is not poisoned. The seventh drop turns on level 3 and the acid
            // cloud.
            if (i != 5) continue;
            Assert.True(bucket.AcidLevel02.enabled && !bucket.AcidLevel03.enabled);
            Enter(bucket, scene.Character);
            Assert.False(Poisoned);
        }
        Assert.True(bucket.AcidCloud.isPlaying && bucket.AcidLevel03.enabled);
        Enter(bucket, scene.Character);
        Assert.True(Poisoned);
        // The acid drains by itself: level 3 and the cloud turn off within 3000 frames.
        Assert.True(Host.RunUntil(() => !bucket.AcidLevel03.enabled && !bucket.AcidCloud.isPlaying, 3000));
    }
}
