/*
 * Exercises the level's physics zones and triggers. Each test touches them with bodies of chosen
 * tags, then reads back velocities, masses, joints and collider states after one or more frames.
 * One test sends every trigger message from an untagged body to show that all of them ignore it.
 * Another uses the live character, so zones that depend on holding and on flat ground can be
 * checked. The rest step through rocks, timed and one-shot triggers, the fork lift with the trash
 * can, and the luggage's ledges and blocker.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class J29_PhysicsZoneTests : LevelPieceTest
{
    [Fact]
    public void J29_Zones_push_slow_and_clamp_the_bodies_inside()
    {
        Rigidbody2D player = Body("Player"), box = Body("Box");
        var gravity = Trigger<FauxGravityBehaviour>();
        gravity.transform.rotation = Quaternion.Euler(0, 0, 90);
        Touch(gravity, player, "OnTriggerStay2D");
        Touch(Trigger<ConveyorBeltBehaviour>(), box, "OnTriggerStay2D");
        Host.Frame();
        Near(new Vector2(0.2f, 0), player.velocity); // 10 along the turned zone's down for one 0.02 s step
        // The conveyor's -0.04 over the same 0.02 s step is 2 per second towards negative x.
        Near(new Vector2(-0.04f, 0), box.velocity);
        (player.velocity, box.velocity) = (new Vector2(-3, 2), new Vector2(4, 1));
        Touch(Trigger<SpeedZone>(), player, "OnTriggerStay2D");
        Touch(Trigger<AirResistanceBehaviour>(), box, "OnTriggerStay2D");
        // Only the x parts change: the speed zone takes the player's -3 to -1, and air resistance
        // takes the box's 4 to 3.92, a loss of 2 percent.
        Assert.Equal((new Vector2(-1, 2), new Vector2(3.92f, 1)), (player.velocity, box.velocity));
    }

    [Fact]
    public void J29_Zones_and_triggers_leave_other_tags_alone()
    {
        Rigidbody2D stone = Body("Untagged");
        stone.velocity = new Vector2(-3, 1);
        // Their targets are unset: a trigger that acted would throw.
        foreach (Component zone in new Component[] { Trigger<Adhesive>(), Trigger<FauxGravityBehaviour>(), Trigger<ConveyorBeltBehaviour>(),
            Trigger<AirResistanceBehaviour>(), Trigger<SpeedZone>(), Trigger<AntiGravityBehaviour>(), Trigger<FlatZone>(),
            Trigger<TriggerBounceRock>(), Trigger<TriggerStopRock>(), Trigger<TriggerRockIntoSlowRock>(), Trigger<TriggerFlipRollingDirection>(),
            Trigger<RollingStoneToggleBehaviour>(), Trigger<TriggerTorque>(), Trigger<JointTrigger>(), Trigger<TriggerReleaseJoint>(),
            Trigger<TriggerBreakRope>(), Trigger<TriggerKineticRigidbody>(), Trigger<TriggerRigidbody>(), Trigger<DustOnImpactBehaviour>() })
            foreach (string message in new[] { "OnTriggerEnter2D", "OnTriggerStay2D", "OnTriggerExit2D" }) Touch(zone, stone, message);
        Host.Frame();
        // An unchanged velocity after a frame shows that none of the zones pushed the untagged
        // body.
        Near(new Vector2(-3, 1), stone.velocity);
    }

    [Fact]
    public void J29_Zones_and_triggers_reach_the_live_character()
    {
        var scene = new GameScene();
        Rigidbody2D held = scene.StartBesideBox();
        held.mass = 4;
        CharacterBehaviour character = scene.Character;
        Touch(Trigger<FlatZone>(), character);
        Assert.True(Get<bool>(character, "isInFlatZone"));
        Rigidbody2D ball = Body("Untagged"), box = Body("Box");
        box.velocity = new Vector2(1, 1);
        Touch(Trigger<AntiGravityBehaviour>(), box);
        // Anti-gravity stops the box and sets its mass to 1. The readings at 2.98 s and 3.02 s
        // place the mass change at about 3 s.
        Assert.Equal((Vector2.zero, 1f), (box.velocity, box.mass));
        Host.Run(2.98f);
        Assert.Null(box.GetComponent<DynamicMassBehaviour>());
        Host.Run(0.04f);
        Assert.Equal(10f, box.mass); // stationary while the character holds nothing
        Host.Button("Hold", true);
        // Holding the box makes it light again, at mass 1.
        Host.Frames(2);
        Assert.Equal(1f, box.mass);
        var rope = ball.gameObject.AddComponent<DistanceJoint2D>();
        rope.connectedBody = box;
        var breaker = Trigger<TriggerBreakRope>(t => t.TargetObject = ball.transform);
        Touch(breaker, box);
        // The breaker cuts and disables the rope, sets the ball's mass to 3 and turns its own
        // collider off, so it acts once.
        Assert.Equal((null, false, 3f, false), (rope.connectedBody, rope.enabled, ball.mass, breaker.collider2D.enabled));
        Host.Button("Hold", false);
        Host.Frames(2);
        Assert.Equal(10f, held.mass); // the mass the breaker set for the held box, not the 4 it had when taken
    }

    [Fact]
    public void J29_Rocks_roll_flip_once_bounce_stop_and_slow_and_the_stone_toggles_once()
    {
        Rigidbody2D rock = Body("Projectile");
        rock.gameObject.AddComponent<KeepRollingBehaviour>();
        // Roll clears the spin first, so each reading is what one frame adds.
        float Roll() { rock.angularVelocity = 0; Host.Frame(); return rock.angularVelocity; }
        Assert.Equal(-1f, Roll());
        var flip = Trigger<TriggerFlipRollingDirection>();
        Touch(flip, rock);
        // Touched twice, the flip trigger still reverses only once, turning -1 into 1.
        Touch(flip, rock);
        Assert.Equal(1f, Roll());
        Touch(Trigger<TriggerRockIntoSlowRock>(), rock);
        Assert.Equal(0f, Roll());
        Touch(Trigger<TriggerBounceRock>(), rock);
        // 180 over π turns the radian result into the degrees per second that angularVelocity
        // uses, so the expected value is about -1.719.
        Assert.Equal(-1.5 * 0.02 * 180 / System.Math.PI, Roll(), 3); // the motor's torque for one step
        Touch(Trigger<TriggerStopRock>(), rock);
        Host.Frame();
        Assert.Equal(0f, Roll());
        rock.isKinematic = true;
        // A kinematic rock with the fixed-speed behaviour stays still until the umbrella
        // collision, which starts its -3.
        rock.gameObject.AddComponent<KeepRollingFixedSpeedBehaviour>().AngularVelocity = -3;
        Assert.Equal(0f, Roll());
        Host.Send(rock.gameObject, "OnCollisionEnter2D", Host.Collision(Body("Umbrella").gameObject));
        Assert.Equal(-3f, Roll());

        Started();
        Rigidbody2D stone = Body("Untagged");
        stone.isKinematic = true;
        var toggle = Trigger<RollingStoneToggleBehaviour>(t => t.RollingStone = stone.gameObject.AddComponent<RollingStoneBehaviour>());
        Touch(toggle, Body("Player"));
        Touch(toggle, Body("Box")); // once only
        // The first touch frees the stone and sets a 0.5 s shake.
        Assert.Equal((false, 0.5f), (stone.isKinematic, Shaker.Duration));
    }

    [Fact]
    public void J29_Triggers_free_bodies_joints_and_dust_once_or_after_a_delay()
    {
        Rigidbody2D door = Body("Untagged"), crate = Body("Untagged"), lid = Body("Untagged");
        door.isKinematic = crate.isKinematic = lid.isKinematic = true;
        var hinge = door.gameObject.AddComponent<HingeJoint2D>();
        hinge.connectedBody = crate;
        var dust = new GameObject("Dust").AddComponent<ParticleSystem>();
        var triggers = new Component[] {
            Trigger<JointTrigger>(t => (t.TargetJoint, t.TargetGameObject, t.MinAngle, t.MaxAngle, t.EnableMotor, t.SelfDestruct) = (hinge, door.gameObject, -10, 30, true, true)),
            Trigger<TriggerKineticRigidbody>(t => (t.Rigidbodies, t.OnlyOnce) = (new[] { crate }, false)),
            Trigger<TriggerRigidbody>(t => (t.targetRigidbody, t.Delay) = (new[] { lid.transform }, 0.5f)),
            Trigger<TriggerReleaseJoint>(t => (t.TargetJoint, t.Delay) = (hinge, 1)),
            Trigger<DustOnImpactBehaviour>(t => (t.Dust, t.TargetTag) = (dust, "Player")) };
        foreach (Component trigger in triggers) Touch(trigger, Body("Player"));
        Assert.False(door.isKinematic || crate.isKinematic);
        Assert.Equal((-10f, 30f, true, true), (hinge.limits.min, hinge.limits.max, hinge.useMotor, dust.isPlaying));
        // Colliders left on mark the triggers that can fire again: the kinetic trigger with
        // OnlyOnce false and the delayed joint release. The rest switch themselves off.
        Assert.Equal(new[] { false, true, false, true, false }, triggers.Select(t => t.collider2D.enabled));
        // The lid's 0.5 s delay ends between 0.48 s and 0.5 s, and the dust stops at the same
        // moment.
        Host.Run(0.48f);
        Assert.True(lid.isKinematic);
        Host.Run(0.02f);
        Assert.False(lid.isKinematic || dust.isPlaying);
        Assert.NotNull(hinge.connectedBody);
        // The joint release's 1 s delay has run out by 1 s in total.
        Host.Run(0.5f);
        Assert.Null(hinge.connectedBody);
    }

    [Fact]
    public void J29_Fork_lift_turns_and_the_heavy_trash_can_locks_on_it()
    {
        Rigidbody2D platform = Body("Untagged");
        platform.isKinematic = true;
        var fork = Trigger<ForkLiftBehaviour>(t => (t.Fork, t.ForkCollider, t.LiftBottom, t.LiftTop) = (platform, platform.collider2D, t.transform, Child(t, "Top").transform));
        fork.LiftTop.position = new Vector3(0, 4, 0);
        Host.Run(1.86f);
        Assert.True(platform.position.y > 3.9f && fork.ForkCollider.enabled);
        Host.Run(0.06f); // it turns at 0.95 after 1.9 s and goes down without its collider
        Assert.False(fork.ForkCollider.enabled);

        Rigidbody2D can = Body("Box", "TrashCan");
        HingeJoint2D pin = can.gameObject.AddComponent<TrashCanBehaviour>().ElasticPin = can.gameObject.AddComponent<HingeJoint2D>();
        var magnet = Trigger<PlatformMagnetBehaviour>(t => (t.TrashCan, t.Fork) = (can, platform.transform));
        var area = Trigger<AreaOfEffectBehaviour>(t => t.Tag = "Box");
        can.mass = 3; // dragged
        Touch(magnet, can, "OnTriggerStay2D");
        Touch(area, can);
        Host.Frame();
        // At mass 3 the magnet leaves the can free and its pin off.
        Assert.False(can.isKinematic || pin.enabled);
        can.mass = 10;
        Touch(magnet, can, "OnTriggerStay2D");
        Host.Frame();
        // At mass 10 the magnet locks the can: it becomes kinematic, pinned and parented to the
        // platform.
        Assert.True(can.isKinematic && pin.enabled && can.transform.parent == platform.transform);
        Touch(area, can, "OnTriggerExit2D");
        Host.Frame();
        // Leaving the area of effect releases the pin.
        Assert.False(pin.enabled);
    }

    [Fact]
    public void J29_Luggage_shows_its_top_ledges_tips_from_its_sides_and_blocks_in_pairs()
    {
        Rigidbody2D luggage = Body("Box");
        // The object stays inactive until all eight ledge fields are set, so its components become
        // active with every ledge assigned.
        luggage.gameObject.SetActive(false);
        var drag = luggage.gameObject.AddComponent<DraggableBehaviour>();
        var ledges = luggage.gameObject.AddComponent<LuggageBehaviour>();
        luggage.gameObject.AddComponent<LuggageTipOverBehaviour>().AngularVelocity = 5;
        var ledge = "ABCDEFGH".ToDictionary(c => c, c => new GameObject("Ledge" + c));
        // Each key letter names the field Ledge followed by that letter.
        foreach (var pair in ledge) typeof(LuggageBehaviour).GetField("Ledge" + pair.Key).SetValue(ledges, pair.Value.transform);
        luggage.gameObject.SetActive(true);
        string Rest(float angle, float speed = 0)
        {
            (luggage.velocity, luggage.rotation) = (new Vector2(0, speed), angle);
            Host.Frame();
            // Rest returns the letters of the ledges left active.
            return new string("ABCDEFGH".Where(c => ledge[c].activeSelf).ToArray());
        }
        // Falling at speed 1 shows no ledges.
        Assert.Equal("", Rest(0, -1));
        // On its side at 90°, ledges C and D show, the spring length is 0.43 and the tip-over spin
        // is -5. Upside down at 180°, E and F show with length 0.6 and no spin.
        Assert.Equal(("CD", 0.43f, -5f), (Rest(90), drag.SpringLength, luggage.angularVelocity));
        Assert.Equal(("EF", 0.6f, 0f), (Rest(180), drag.SpringLength, luggage.angularVelocity));

        var blocker = Trigger<LuggageBlocker>(t => t.Block = new GameObject("Block").AddComponent<BoxCollider2D>());
        blocker.Block.enabled = false;
        Rigidbody2D other = Body("Box");
        Touch(blocker, other);
        Touch(blocker, luggage);
        // With both boxes inside, the block is on. One box leaving turns it off again.
        Assert.True(blocker.Block.enabled);
        Touch(blocker, other, "OnTriggerExit2D");
        Assert.False(blocker.Block.enabled);
    }
}
