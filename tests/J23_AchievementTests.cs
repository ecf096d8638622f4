/*
 * Tests for achievements: level objects unlock an achievement when the right thing touches them,
 * some only after a delay. Every check reads the unlocked state back from SteamBridge, keyed by
 * the achievement's integer value. The constructor builds a fresh GameScene and runs one frame
 * before each test.
 */
using UnityEngine;
using Xunit;

public class J23_AchievementTests : EngineTest
{
    readonly GameScene scene;

    public J23_AchievementTests()
    {
        scene = new GameScene();
        Host.Frame();
    }

    /// <summary>
    /// Same dispatch as the sound tests: a collision for OnCollisionEnter2D, otherwise the other
    /// object's Collider2D. Unlike there, other must not be null.
    /// </summary>
    static void Send(Component target, string message, Component other)
    {
        Host.Send(target.gameObject, message, message == "OnCollisionEnter2D" ? Host.Collision(other.gameObject) : (object)other.GetComponent<Collider2D>());
    }

    static bool Unlocked(Achievement achievement)
    {
        return SteamBridge.SteamBridgeIsUnlocked((int)achievement);
    }

    [Fact]
    public void J23_TriggerUnlockAchievement_has_the_Steam_stand_in_record_its_achievement_for_its_tag()
    {
        var trigger = scene.Part<TriggerUnlockAchievement>();
        trigger.AchievementId = Achievement.Acid;
        Send(trigger, "OnTriggerEnter2D", scene.Part<BoxCollider2D>("Box", "Box"));
        // A Box-tagged object must not unlock it; only the character does.
        Assert.False(Unlocked(Achievement.Acid));
        Send(trigger, "OnTriggerEnter2D", scene.Character);
        Assert.True(Unlocked(Achievement.Acid));
    }

    [Fact]
    public void J23_Shark_trash_can_taxi_wheelchair_and_the_end_unlock_theirs()
    {
        var shark = scene.Part<SharkBehaviour>();
        shark.Arrow = scene.Part<BoxCollider2D>("Arrow").transform;
        shark.BoxPrefab = Host.Prefab("Box");
        // One Animation stands in for both the swimmer and the shark. Later the sign uses it as
        // its worker, and the taxi's animation is reused for the wheelchair rider.
        shark.SwimmerAnimmation = shark.SharkAnimation = shark.gameObject.AddComponent<Animation>();
        shark.BoxInvisibleBlocker = shark.gameObject;
        Send(shark, "OnCollisionEnter2D", shark.Arrow);

        var sign = scene.Part<MeltingSignBehaviour>();
        sign.TrashCan = scene.Part<BoxCollider2D>("TrashCan", "Box").transform;
        sign.AcidCloud = scene.Part<ParticleSystem>();
        // The acid cloud is already playing before the trash can touches the sign.
        sign.AcidCloud.Play();
        sign.MeltingCloud = scene.Part<ParticleSystem>();
        sign.Block = sign.collider2D;
        sign.Worker = shark.SharkAnimation;
        sign.CrackPlate.enabled = false;
        Send(sign, "OnTriggerEnter2D", sign.TrashCan);

        var taxi = scene.Part<TaxiDriverBehaviour>();
        taxi.TargetAnimation = taxi.gameObject.AddComponent<Animation>();
        Host.Clip(taxi.TargetAnimation, "Driver");
        // Six entries by the character are sent to the taxi trigger.
        for (int i = 0; i < 6; i++) Send(taxi, "OnTriggerEnter2D", scene.Character);

        // Neither the taxi nor the trash can unlocks at once. The taxi unlocks by 2.1 s, and the
        // trash can only between 2.1 s and 3.6 s.
        Assert.False(Unlocked(Achievement.TrashCan) || Unlocked(Achievement.Taxi));
        Host.Run(2.1f);
        Assert.True(Unlocked(Achievement.Taxi));
        Assert.False(Unlocked(Achievement.TrashCan));
        Host.Run(1.5f);
        Assert.True(Unlocked(Achievement.TrashCan));

        var wheelchair = scene.Part<TriggerWheelChairAnimation>();
        var wheel = scene.Part<Rigidbody2D>("Wheel", "Box");
        wheelchair.WheelRigidbody = wheel;
        wheelchair.ManSeatingOnChair = taxi.TargetAnimation;
        Send(wheelchair, "OnTriggerEnter2D", wheel);
        // A Box-tagged object named WheelChair reaching the end trigger unlocks TheEnd. The shark
        // and wheelchair unlocks were caused by the messages sent earlier.
        Send(scene.Part<OrdealTheEnd>(), "OnTriggerEnter2D", scene.Part<BoxCollider2D>("WheelChair", "Box"));

        Assert.True(Unlocked(Achievement.Shark) && Unlocked(Achievement.WheelChair) && Unlocked(Achievement.TheEnd));
    }

    [Fact]
    public void J23_Mounting_the_motorcycle_and_hitting_a_bumper_unlock_theirs()
    {
        GameObject bike = Host.Prefab("Motorcycle");
        GameObject body = GameScene.Node("MotorcycleBody", bike, tag: "Motorcycle");
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<BoxCollider2D>();
        GameScene.Node("FootSensor", body).AddComponent<Sensor>();
        // The motorcycle prefab is built by hand: a body tagged Motorcycle with a rigidbody, a
        // collider, a FootSensor child and two tire joints. This is enough for LevelManager to
        // spawn a ride from it.
        var motorcycle = GameScene.Fill(body.AddComponent<MotorcycleBehaviour>());
        motorcycle.LeftTire = motorcycle.RightTire = GameScene.Node("Tire", bike).AddComponent<HingeJoint2D>();
        scene.LevelManager.MotorcyclePrefab = bike;
        var starter = scene.Part<MotorcycleStarterBehaviour>();
        starter.LeftTire = starter.RightTire = starter.transform;
        starter.Trigger = starter.gameObject.AddComponent<CircleCollider2D>();
        // The Motorcycle achievement must unlock during the stay message itself, before any frame
        // runs.
        Send(starter, "OnTriggerStay2D", scene.Character);
        Assert.True(Unlocked(Achievement.Motorcycle));
        Host.Frame();

        Assert.False(Unlocked(Achievement.MotorcycleAccident));
        // FindObjectOfType picks up the spawned motorcycle, which then touches a bumper.
        Send(scene.Part<BumperBehaviour>(), "OnTriggerEnter2D", Object.FindObjectOfType<MotorcycleBehaviour>());
        Assert.True(Unlocked(Achievement.MotorcycleAccident));
    }

    [Fact]
    public void J23_The_clean_umbrella_ride_is_unlocked_only_without_high_hits()
    {
        // The 1.5 hit runs first, so a false result cannot be hidden by an unlock from the 1.4
        // run. The cut-off lies between these heights; the test uses 1.48.
        foreach (float height in new[] { 1.5f, 1.4f })
        {
            GameObject go = GameScene.Node("Umbrella");
            go.AddComponent<Rigidbody2D>();
            var umbrella = GameScene.Fill(go.AddComponent<UmbrellaBehaviour>());
            umbrella.Leak = GameScene.Node("Leak", go).AddComponent<ParticleSystem>();
            go.SetActive(true);
            // A contact normal pointing down, at the given height, is the hit that counts against
            // the clean ride.
            Host.Send(go, "OnCollisionEnter2D", Host.Collision(scene.Character.gameObject, Host.Contact(new Vector2(0, height), -Vector2.up)));
            umbrella.UnlockAchievementIfNecessary();
            Assert.Equal(height < 1.48f, Unlocked(Achievement.UmbrellaClean));
        }
    }
}
