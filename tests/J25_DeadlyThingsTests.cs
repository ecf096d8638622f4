/*
 * Tests for deadly objects: death zones, hot surfaces, moving lethal bodies, acid drops, the
 * press, an exploding box and an electric switch. Start builds the scene, runs a frame and keeps
 * the original character object. A death is then seen as that object going inactive while a
 * ragdoll exists. Tests that never touch the character skip Start, and tests that need a second
 * clean scene call Restart first.
 */
using UnityEngine;
using Xunit;
using static Hazards;

public class J25_DeadlyThingsTests : EngineTest
{
    GameScene scene;
    GameObject character;

    void Start()
    {
        scene = new GameScene();
        Host.Frame();
        character = scene.Character.gameObject;
    }

    /// <summary>
    /// Both parts are needed: the avatar is only deactivated, and the ragdoll proves it died rather
    /// than being hidden.
    /// </summary>
    bool Dead(GameObject avatar) => !avatar.activeSelf && scene.Ragdoll != null;

    [Fact]
    public void J25_Death_zone_kills_the_player_and_the_level_restarts_at_the_checkpoint()
    {
        Start();
        Enter(Script<DeathZone>(x: 1), scene.Character);
        Assert.True(Dead(character));
        // Right after the death, time runs at 0.1. The new character is a different object, which
        // appears within 2000 frames at x 1, where the zone was placed.
        Assert.Equal(0.1f, Time.timeScale, 4);
        Assert.True(Host.RunUntil(() => scene.Character.gameObject != character, 2000));
        Assert.Equal(new Vector3(1, 0, 0), scene.Character.transform.position);
    }

    [Fact]
    public void Death_zone_clears_only_the_flagged_objects_after_3_s()
    {
        // With DestroyProjectiles off, the Projectile-tagged stone survives. The box is removed
        // between 2.9 s and 3.1 s after entering.
        var zone = Script<DeathZone>(z => z.DestroyProjectiles = false);
        Collider2D box = Body("Box", "Box"), stone = Body("Stone", "Projectile");
        Enter(zone, box);
        Enter(zone, stone);
        Host.Run(2.9f);
        Assert.True(box.gameObject.activeSelf);
        Host.Run(0.2f);
        Assert.False(box.gameObject.activeSelf);
        Assert.True(stone.gameObject.activeSelf);
    }

    [Fact]
    public void Hot_surface_cycles_on_2_s_and_off_4_s_and_burns_the_player()
    {
        Start();
        var hot = Script<HotSurfaceBehaviour>(s =>
        {
            Host.Clip(s.gameObject.AddComponent<Animation>(), "HotSurfaceOn");
            Host.Clip(s.animation, "HotSurfaceOff");
            s.gameObject.AddComponent<AudioSource>().Play();
        });
        // The surface plays its on clip first. At 2.1 s the off clip plays and the sound has
        // stopped; 4 s later the on clip is back, and touching it then kills.
        Host.Run(2.1f);
        Assert.Equal("HotSurfaceOff", Host.PlayingClip(hot.animation));
        Assert.False(hot.GetComponent<AudioSource>().isPlaying);
        Host.Run(4);
        Assert.Equal("HotSurfaceOn", Host.PlayingClip(hot.animation));
        Enter(hot, scene.Character);
        Assert.True(Dead(character));
    }

    [Fact]
    public void Lethal_body_kills_the_player_if_moving_and_the_stunt_double_on_touch()
    {
        Start();
        var beam = Script<LethalCollisionBehaviour>(b => b.gameObject.AddComponent<Rigidbody2D>());
        Host.Frame();
        // A collision with a beam at rest leaves the player alive; the same collision after
        // setting an upward velocity kills.
        Collide(beam, character);
        Assert.True(character.activeSelf);
        beam.rigidbody2D.velocity = Vector2.up;
        Collide(beam, character);
        Assert.True(Dead(character));
        StuntDouble.SetActive(true);
        Host.Frame();
        // The stunt double dies on a trigger entry, with no velocity check.
        Enter(beam, StuntDouble.transform);
        Assert.False(StuntDouble.activeSelf);
    }

    [Fact]
    public void Acid_drops_fall_at_their_rate_are_reused_and_kill_the_player()
    {
        Start();
        GameObject drop = Host.Prefab("Drop"), splash = Host.Prefab("Splash");
        drop.AddComponent<CircleCollider2D>();
        drop.AddComponent<ParticleBehaviour>();
        splash.AddComponent<ParticleSystem>();
        // The pipe is placed at (1, 3) and drops two per second. Its first two children are the
        // splash emitter (index 0) and one drop (index 1).
        var pipe = Script<ParticleSystemBehaviour>(p => { p.ParticlePrefab = drop; p.CollisionEmitterPrefab = splash; p.ParticlesPerSecond = 2; }, 1, 3);
        Assert.True(Host.RunUntil(() => pipe.transform.childCount == 2, 30));
        GameObject particle = pipe.transform.GetChild(1).gameObject;
        ParticleSystem emitter = pipe.transform.GetChild(0).particleSystem;
        Collide(particle.transform, Body("Floor").gameObject);
        // A drop that hits the floor is deactivated, not destroyed. Half a second later, one
        // interval at 2 per second, the same object is active again, and no new child has been
        // added.
        Assert.False(particle.activeSelf);
        Host.Run(0.5f);
        Assert.True(particle.activeSelf && pipe.transform.childCount == 2);
        Collide(particle.transform, character);
        Assert.True(Dead(character));
        Assert.Equal(3, Host.Emitted(emitter));
    }

    void Press(params Collider2D[] inside)
    {
        // The press is placed at x 1.5 with a PressSprite child, and each collider passed in is
        // sent as an entry.
        var press = Script<PressBehaviour>(p => GameScene.Node("PressSprite", p.gameObject), 1.5f);
        foreach (Collider2D other in inside) Enter(press, other);
    }

    [Fact]
    public void Press_kills_a_lone_player_or_one_past_the_box_it_knocks_until_it_cracks()
    {
        Start();
        Press(scene.Character.collider2D);
        Assert.True(Host.RunUntil(() => Dead(character), 100));

        // Restart gives the second case a new scene, so the dead character from the first case
        // does not count.
        Restart();
        Start();
        // A solid box at (1.6, 0.5) between press and player takes the blows until its Crack child
        // turns on, and the player survives meanwhile. After the player moves to x 2, the press
        // kills again.
        var box = Script<SolidBoxBehaviour>(b => { b.name = "SolidBox"; b.Crack = GameScene.Node("Crack", b.gameObject); }, 1.6f, 0.5f, "Box");
        box.Crack.SetActive(false);
        Press(box.collider2D, scene.Character.collider2D);
        Assert.True(Host.RunUntil(() => box.Crack.activeSelf, 500));
        Assert.True(character.activeSelf);
        scene.Character.transform.position = new Vector3(2, 0, 0);
        Assert.True(Host.RunUntil(() => Dead(character), 100));
    }

    [Fact]
    public void Explosive_box_throws_the_boxes_and_kills_the_player_once()
    {
        Start();
        // The barrel is at x 3 and the box at x 5, so the box is thrown right at (4, 6). The
        // barrel goes straight up at (0, 2), and the player's body, left of the barrel, is thrown
        // at (-4, 6).
        Collider2D barrel = Body("Barrel", "Box", 3, 0), box = Body("A", "Box", 5, 0);
        var zone = Script<ExplosiveZoneBehaviour>(z =>
        {
            z.ExplosiveBox = barrel.transform;
            z.BoxA = z.BoxB = box.transform;
            z.ExplosionEffect = z.gameObject.AddComponent<ParticleSystem>();
        });
        Enter(zone, barrel);
        Assert.Equal(new Vector2(0, 2), barrel.rigidbody2D.velocity);
        Assert.Equal(new Vector2(4, 6), box.rigidbody2D.velocity);
        Assert.True(Dead(character));
        Assert.Equal(new Vector2(-4, 6), scene.Body.velocity);
        // Disabling the zone's collider keeps the explosion from firing twice.
        Assert.False(zone.collider2D.enabled);
    }

    [Fact]
    public void Electric_switch_turns_arc_sound_and_rope_on_for_5_s_and_off_for_3_s()
    {
        var arc = Script<ElectricityBehaviour>(e =>
        {
            e.gameObject.AddComponent<LineRenderer>();
            e.ConductorParent = e.transform;
            // One inactive conductor child is placed at local x 1. The arc must switch it on,
            // along with the line renderer, the rope charge and the unmuted switch sound.
            GameScene.Node("A", e.gameObject, 1).AddComponent<ConductorBehaviour>().gameObject.SetActive(false);
            e.Sparks = e.gameObject.AddComponent<ParticleSystem>();
        });
        var rope = Script<Rope>();
        var power = Script<ElectricSwitchBehaviour>(s => { s.ElectricitySources = new[] { arc }; s.Rope = rope; });
        Host.Frame();
        Assert.True(arc.transform.GetChild(0).gameObject.activeSelf && arc.IsConducting && arc.GetComponent<LineRenderer>().enabled && rope.IsCharged && !power.SoundEffect.mute);
        Host.Run(5.1f);
        // After 5.1 s everything is off, and 3 s later the power is on again.
        Assert.False(arc.IsConducting || arc.GetComponent<LineRenderer>().enabled || rope.IsCharged || !power.SoundEffect.mute);
        Host.Run(3);
        Assert.True(arc.IsConducting && rope.IsCharged);
        Transform point = arc.transform.GetChild(0);
        float x = point.localPosition.x;
        // The conductor point must move, but by no more than 0.01 on x.
        Assert.True(Host.RunUntil(() => point.localPosition.x != x, 1000));
        Assert.InRange(point.localPosition.x - x, -0.01f, 0.01f);
    }
}
