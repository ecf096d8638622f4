/*
 * Tests for the motorcycle ride: mounting at a starter, jumping and speed limits, and the ways the
 * bike can be destroyed. Start builds a hand-made prefab with a Motorcycle-tagged body, a downward
 * foot sensor that sees only terrain and two tire joints, and hands it to LevelManager. Starter
 * places two tire bodies around x 3, and Ride mounts the bike straight through
 * LevelManager.RideBike. AssertBroken checks the state a dead or finished bike must end in.
 */
using UnityEngine;
using Xunit;
using static Hazards;

public class J26_MotorcycleTests : EngineTest
{
    GameScene scene;

    void Start()
    {
        scene = new GameScene();
        GameObject prefab = Host.Prefab("Motorcycle"), body = GameScene.Node("MotorcycleBody", prefab, 0, 0.5f, "Motorcycle");
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<BoxCollider2D>();
        var sensor = GameScene.Node("FootSensor", body, 0, -0.5f).AddComponent<Sensor>();
        sensor.Direction = Direction.Down;
        // The sensor is masked to the terrain layer only, so the bike counts as grounded only over
        // terrain.
        sensor.LayerMask = Host.Mask(1 << GameScene.Terrain);
        var bike = GameScene.Fill(body.AddComponent<MotorcycleBehaviour>());
        bike.LeftTire = GameScene.Node("LeftTire", prefab).AddComponent<HingeJoint2D>();
        bike.RightTire = GameScene.Node("RightTire", prefab).AddComponent<HingeJoint2D>();
        scene.LevelManager.MotorcyclePrefab = prefab;
        Host.Run(5); // past the fade-in, so that a death fades out in full
    }

    MotorcycleStarterBehaviour Starter(float gap)
    {
        return Script<MotorcycleStarterBehaviour>(s =>
        {
            // Tires sit symmetric about x 3: a gap of 0.8 puts them at 2.6 and 3.4.
            s.LeftTire = Body("LeftTire", x: 3 - gap / 2).transform;
            s.RightTire = Body("RightTire", x: 3 + gap / 2).transform;
            s.Trigger = s.gameObject.AddComponent<CircleCollider2D>();
        });
    }

    MotorcycleBehaviour Ride()
    {
        Start();
        Assert.True(scene.LevelManager.RideBike(Starter(0.8f).transform));
        Host.Frame();
        return Object.FindObjectOfType<MotorcycleBehaviour>();
    }

    static void AssertBroken(MotorcycleBehaviour bike)
    {
        // A broken bike has its behaviour, collider and left tire joint disabled, its sound
        // stopped and its rigidbody kinematic.
        Assert.False(bike.enabled || bike.collider2D.enabled || bike.LeftTire.enabled || bike.Source.isPlaying || !bike.rigidbody2D.isKinematic);
    }

    [Fact]
    public void J26_Player_mounts_the_bike_and_the_off_trigger_ends_the_ride()
    {
        Start();
        MotorcycleStarterBehaviour starter = Starter(0.8f);
        Host.Frame();
        Enter(starter, scene.Character, "OnTriggerStay2D");
        var bike = Object.FindObjectOfType<MotorcycleBehaviour>();
        // Mounting parents the stunt double to the bike and sets its riding trigger. It hides the
        // character, the starter and its tire, unlocks the achievement, and within 500 frames
        // switches the music to the motorcycle track.
        Assert.Same(bike.transform, StuntDouble.transform.parent);
        Assert.True(Host.TriggerSet(StuntDouble.GetComponent<Animator>(), "TriggerRidingBike"));
        Assert.False(scene.Character.gameObject.activeSelf || starter.gameObject.activeSelf || starter.LeftTire.gameObject.activeSelf);
        Assert.True(Unlocked(Achievement.Motorcycle));
        Assert.True(Host.RunUntil(() => scene.SoundSystem.MusicChannel.clip == scene.SoundSystem.MusicMotorcycle, 500));

        Enter(Script<TriggerMotorcycleOff>(), bike);
        // The ride ends only once the animator reaches the ledge idle state. Then the character
        // returns and the bike ends up broken.
        Host.PlayState(StuntDouble.GetComponent<Animator>(), "Base Layer.IdleOnTopOfLedge");
        Host.Frame();
        Assert.True(scene.Character.gameObject.activeSelf && !StuntDouble.activeSelf);
        AssertBroken(bike);
    }

    [Fact]
    public void Starter_opens_for_a_tire_gap_in_range_and_mounts_a_player_facing_right()
    {
        Start();
        MotorcycleStarterBehaviour starter = Starter(1);
        starter.LeftTire.position = new Vector3(3.2f, 0, 0);
        Host.Frame();
        // The starter sits midway between the tires: (3.2 + 3.5) / 2 = 3.35. A gap of 0.3 keeps
        // its trigger off; a gap of 0.6, from 2.9 to 3.5, turns it on.
        Assert.Equal(3.35f, starter.transform.position.x, 4);
        Assert.False(starter.Trigger.enabled);
        starter.LeftTire.position = new Vector3(2.9f, 0, 0);
        Host.Frame();
        Assert.True(starter.Trigger.enabled);
        scene.Play("Idle");
        // After 3 frames of left input, the player faces left and the starter does not mount them.
        Host.Axis("Horizontal", -1);
        Host.Frames(3);
        Enter(starter, scene.Character, "OnTriggerStay2D");
        Assert.True(starter.gameObject.activeSelf && scene.Character.gameObject.activeSelf);
    }

    [Fact]
    public void Bike_jumps_from_the_ground_keeps_its_speed_band_and_warps()
    {
        MotorcycleBehaviour bike = Ride();
        Rigidbody2D body = bike.rigidbody2D;
        for (int air = 0; air < 2; air++)
        {
            body.velocity = new Vector2(2, 0);
            // The first pass has the bike on the ground at y 0.5, and Jump gives a vertical speed
            // of 20. The second pass lifts it 3 units into the air, where Jump adds nothing.
            bike.transform.position = new Vector3(5, 0.5f + 3 * air, 0);
            Host.Button("Jump", true);
            Host.Frames(2);
            Host.Button("Jump", false);
            Assert.Equal(20 - 20 * air, body.velocity.y, 3);
        }
        Host.Axis("Horizontal", 1);
        Host.Run(1);
        // Full throttle settles between 6 and 6.7; reverse input for a second brings it down to
        // 1.4 to 2.
        Assert.InRange(body.velocity.x, 6, 6.7f);
        Host.Axis("Horizontal", -1);
        Host.Run(1);
        Assert.InRange(body.velocity.x, 1.4f, 2);

        Enter(Script<WarpZone>(), bike);
        Host.Frame();
        Assert.Equal("WarpZone", Host.LevelLoaded);
    }

    [Fact]
    public void Bike_dies_upside_down_on_bumpers_in_death_zones_and_on_lethal_bodies()
    {
        var killers = new System.Action<MotorcycleBehaviour>[]
        {
            bike => { bike.transform.rotation = Quaternion.Euler(0, 0, 180); Host.Frame(); },
            bike => Enter(Script<BumperBehaviour>(), bike),
            bike => Enter(Script<MotorcycleDeathZone>(), bike),
            bike =>
            {
                var beam = Script<LethalCollisionBehaviour>(b => b.gameObject.AddComponent<Rigidbody2D>().velocity = Vector2.up);
                Host.Frame();
                Collide(beam, bike.gameObject);
            },
        };
        for (int i = 0; i < killers.Length; i++)
        {
            // Each killer gets a fresh scene through Restart. So the accident unlocked by the
            // bumper, i == 1, must not show in the later runs.
            Restart();
            MotorcycleBehaviour bike = Ride();
            killers[i](bike);
            GameObject ragdoll = scene.Ragdoll;
            Assert.True(ragdoll && !StuntDouble.activeSelf);
            AssertBroken(bike);
            Assert.Equal(i == 1, Unlocked(Achievement.MotorcycleAccident));
            // Killing the bike again after it has died must not replace the ragdoll.
            scene.LevelManager.KillMotorcycle();
            Assert.Same(ragdoll, scene.Ragdoll);
        }
    }
}
