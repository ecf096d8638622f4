/*
 * Tests for the umbrella ride: mounting, lift inside an area, steering, death by tilt or poison,
 * and hits from above that make it leak. Ride builds the umbrella prefab with an inactive Leak
 * child, gives it to LevelManager and starts a ride at (3, 2). Hit collides the umbrella with the
 * background at a height above its own position. Clean reads whether the clean-ride achievement is
 * unlocked.
 */
using UnityEngine;
using Xunit;
using static Hazards;

public class J27_UmbrellaTests : EngineTest
{
    GameScene scene;

    static bool Clean => Unlocked(Achievement.UmbrellaClean);

    // The scene after its fade-in, the stunt double riding a new umbrella from (3, 2) as a level script starts it.
    UmbrellaBehaviour Ride()
    {
        scene = new GameScene();
        GameObject prefab = Host.Prefab("Umbrella"), leak = GameScene.Node("Leak", prefab);
        prefab.tag = "Umbrella";
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<BoxCollider2D>();
        leak.AddComponent<AudioSource>();
        leak.SetActive(false);
        GameScene.Fill(prefab.AddComponent<UmbrellaBehaviour>()).Leak = leak.AddComponent<ParticleSystem>();
        scene.LevelManager.UmbrellaPrefab = prefab;
        Host.Run(5);
        scene.LevelManager.RideUmbrella(Body("UmbrellaStart", x: 3, y: 2).transform);
        Host.Frame();
        return Object.FindObjectOfType<UmbrellaBehaviour>();
    }

    /// <summary>
    /// The collision point is height units above the umbrella's current y.
    /// </summary>
    void Hit(UmbrellaBehaviour umbrella, float height) { Collide(umbrella, scene.Background.gameObject, umbrella.transform.position.y + height); }

    [Fact]
    public void J27_Stunt_double_rides_a_new_umbrella_that_flies_away_at_the_end()
    {
        UmbrellaBehaviour umbrella = Ride();
        Assert.Same(umbrella.transform, StuntDouble.transform.parent);
        Assert.True(Host.TriggerSet(StuntDouble.GetComponent<Animator>(), "TriggerRidingUmbrella"));
        Assert.False(scene.Character.gameObject.activeSelf || umbrella.UmbrellaUp.enabled);
        // Holding Jump shows UmbrellaUp with the SfxDown clip; releasing it shows Umbrella again
        // with the SfxUp clip.
        Host.Button("Jump", true);
        Host.Frame();
        Assert.True(umbrella.UmbrellaUp.enabled && !umbrella.Umbrella.enabled);
        Assert.Same(umbrella.SfxDown.Clip, umbrella.Source.clip);
        Host.Button("Jump", false);
        Host.Frame();
        Assert.True(umbrella.Umbrella.enabled && !umbrella.UmbrellaUp.enabled);
        Assert.Same(umbrella.SfxUp.Clip, umbrella.Source.clip);

        Enter(Script<TriggerEndUmbrellaRide>(), StuntDouble.transform);
        // A ride with no high hits unlocks the clean achievement when it reaches the end.
        Assert.True(Clean);
        Host.PlayState(StuntDouble.GetComponent<Animator>(), "Base Layer.IdleOnTopOfLedge");
        Host.Frame();
        Assert.True(scene.Character.gameObject.activeSelf && !StuntDouble.activeSelf && !umbrella.enabled);
        // Once the ledge idle state plays, the player is back. The umbrella is disabled and sent
        // off at (-5, 5), then deactivated within 5.1 s.
        Assert.Equal(new Vector2(-5, 5), umbrella.rigidbody2D.velocity);
        Host.Run(5.1f);
        Assert.False(umbrella.gameObject.activeSelf);
    }

    [Fact]
    public void Umbrella_lifts_only_in_bounds_and_keeps_its_speed_band()
    {
        UmbrellaBehaviour umbrella = Ride();
        Rigidbody2D body = umbrella.rigidbody2D;
        // The area affects only objects tagged Umbrella, which the prefab's tag matches.
        var area = Script<AreaOfEffectBehaviour>(a => a.Tag = "Umbrella");
        Enter(area, umbrella);
        body.velocity = new Vector2(8, -5);
        Host.Frame();
        // Inside the area, a velocity of (8, -5) becomes (6, -1) in one frame. From rest, it
        // reaches (1, 0) in 0.5 s.
        Assert.Equal(new Vector2(6, -1), body.velocity);
        body.velocity = Vector2.zero;
        Host.Run(0.5f);
        Assert.Equal(new Vector2(1, 0), body.velocity);
        Enter(area, umbrella, "OnTriggerExit2D");
        Host.Run(0.5f);
        // After leaving the area, the vertical speed is between 0.5 and 1.1 after 0.5 s.
        Assert.InRange(body.velocity.y, 0.5f, 1.1f);

        Host.Axis("Horizontal", 1);
        Host.Run(1);
        Assert.InRange(body.velocity.x, 5.8f, 6.2f);
    }

    [Fact]
    public void Umbrella_steers_to_the_input_and_dies_tilted_too_far_or_poisoned()
    {
        for (int i = 0; i < 4; i++)
        {
            Restart();
            UmbrellaBehaviour umbrella = Ride();
            if (i < 2)
            {
                // i 0 steers right and i 1 steers left. Each gives an angular velocity of the
                // opposite sign: -1 and then 1.
                Host.Axis("Horizontal", 1 - 2 * i);
                Host.Frames(2);
                Assert.Equal(2 * i - 1, Mathf.Sign(umbrella.rigidbody2D.angularVelocity));
                continue;
            }
            // i 2 is poisoned before the tilt and i 3 is not. Both die at 46 degrees, with the
            // umbrella disabled and its sound stopped.
            if (i == 2) scene.LevelManager.KillByPoison();
            umbrella.transform.rotation = Quaternion.Euler(0, 0, 46);
            Host.Frame();
            Assert.True(!StuntDouble.activeSelf && scene.Ragdoll != null);
            Assert.False(umbrella.enabled || umbrella.Source.isPlaying);
        }
        GameObject ragdoll = scene.Ragdoll;
        scene.LevelManager.KillUmbrella();
        Assert.Same(ragdoll, scene.Ragdoll);
    }

    [Fact]
    public void High_hits_shake_and_leak_two_lock_it_closed_and_any_costs_the_clean_ride()
    {
        UmbrellaBehaviour umbrella = Ride();
        // A hit 1.4 above leaves the leak off. A hit 1.6 above turns it on and shakes the camera
        // for 0.1, and a hit 2 above raises the shake to 0.2.
        Hit(umbrella, 1.4f);
        Assert.False(umbrella.Leak.gameObject.activeSelf);
        Hit(umbrella, 1.6f);
        Assert.True(umbrella.Leak.gameObject.activeSelf && umbrella.Leak.isPlaying);
        Assert.Equal(0.1f, scene.Shaker.Duration, 4);
        Host.Frame();
        Assert.True(umbrella.Umbrella.enabled);

        Hit(umbrella, 2);
        Assert.Equal(0.2f, scene.Shaker.Duration, 4);
        umbrella.rigidbody2D.velocity = Vector2.zero;
        Host.Run(0.5f);
        // After the second high hit and 0.5 s from rest, UmbrellaUp stays enabled, the leak sound
        // plays and the vertical speed is 0. Any high hit costs the clean achievement at the end.
        Assert.True(umbrella.UmbrellaUp.enabled && umbrella.Leak.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(0, umbrella.rigidbody2D.velocity.y);
        Enter(Script<TriggerEndUmbrellaRide>(), StuntDouble.transform);
        Assert.False(Clean);
    }
}
