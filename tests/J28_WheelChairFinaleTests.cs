/*
 * Checks the finale. Start builds the scene, hinges the car and sets up a kinematic wheelchair in
 * its unseated state. Each test then drives the chair through triggers, sent animation events and
 * elapsed time. Start also sets the scene field that the tests later read for sound, character and
 * shaker, so it runs first in every test.
 */
using UnityEngine;
using Xunit;
using static Hazards;

public class J28_WheelChairFinaleTests : EngineTest
{
    GameScene scene;

    // The scene after its fade-in, the car on its hinge and the empty wheelchair.
    WheelChairBehaviour Start()
    {
        scene = new GameScene();
        Host.Run(5);
        var car = Script<TorqueController>(t => t.Hinge = t.gameObject.AddComponent<HingeJoint2D>());
        return Script<WheelChairBehaviour>(c =>
        {
            c.ChairRigidbody = c.gameObject.AddComponent<Rigidbody2D>();
            // The chair begins kinematic, and the torque test expects it to stay so until the
            // wheel's mass changes.
            c.ChairRigidbody.isKinematic = true;
            c.WheelRigidbody = Body("Wheel", "Box").rigidbody2D;
            c.CarTorque = car;
            foreach (string part in new[] { "ManSeating", "ManSeated", "FullWheel", "PartialWheel" })
                typeof(WheelChairBehaviour).GetField(part).SetValue(c, GameScene.Node(part, c.gameObject));
            // The seated man and the partial wheel start hidden, so the seating events have
            // something visible to swap.
            c.ManSeated.SetActive(false);
            c.PartialWheel.SetActive(false);
        }, tag: "Box");
    }

    [Fact]
    public void J28_Wheel_seats_the_man_and_the_wheelchair_reaching_the_end_fades_out()
    {
        WheelChairBehaviour chair = Start();
        Rigidbody2D wheel = chair.WheelRigidbody;
        var seating = Script<SittingOnChairBehaviour>(s => s.Controller = chair);
        Host.Clip(seating.gameObject.AddComponent<Animation>(), "SitDown");
        Enter(Script<TriggerWheelChairAnimation>(t => { t.WheelRigidbody = wheel; t.ManSeatingOnChair = seating.animation; }), wheel);
        Assert.Equal("SitDown", Host.PlayingClip(seating.animation));
        Assert.True(Unlocked(Achievement.WheelChair));
        Assert.True(Host.RunUntil(() => scene.SoundSystem.MusicChannel.clip == scene.SoundSystem.MusicFinalePartB, 500));

        // OnSeatingStarted swaps the full wheel for the partial one. OnSeatingEnded then shows the
        // seated man, hides the seating one and frees the wheel's body.
        Host.Send(seating.gameObject, "OnSeatingStarted", null);
        Assert.True(chair.PartialWheel.activeSelf && !chair.FullWheel.activeSelf);
        Host.Send(seating.gameObject, "OnSeatingEnded", null);
        Assert.True(chair.ManSeated.activeSelf && !chair.ManSeating.activeSelf && !wheel.isKinematic);
        Assert.Equal("WheelChair", chair.name);
        Assert.Same(scene.SoundSystem.SfxWheelchair.Clip, scene.SoundSystem.SfxPushing.Clip);

        Enter(Script<OrdealTheEnd>(), chair);
        Assert.True(Unlocked(Achievement.TheEnd));
        Assert.Equal(2, Storage.Instance.Settings.MaxLevelReached);
        // The level load falls between 7.9 s and 8.1 s after the end trigger.
        Host.Run(7.9f);
        Assert.Null(Host.LevelLoaded);
        Host.Run(0.2f);
        Assert.Equal("IntroCinematics", Host.LevelLoaded);
    }

    [Fact]
    public void Wheel_mass_sets_the_car_torque_that_drives_the_hinge_towards_its_angle()
    {
        WheelChairBehaviour chair = Start();
        HingeJoint2D hinge = chair.CarTorque.Hinge;
        chair.CarTorque.TargetAngle = 0.1f;
        Host.Frames(2);
        // With the wheel's starting mass the motor cap is 10000, and the chair stays kinematic.
        Assert.Equal(10000, hinge.motor.maxMotorTorque);
        Assert.True(hinge.useMotor && chair.ChairRigidbody.isKinematic);
        chair.WheelRigidbody.mass = 3;
        chair.CarTorque.TargetAngle = -0.1f;
        Host.Frames(2);
        // At mass 3 the cap drops to 10 and the chair is released. The speed sign follows the way
        // to the target: going from angle 0 to -0.1 the angle must fall, so the speed is -1.
        Assert.Equal(10, hinge.motor.maxMotorTorque);
        Assert.Equal(-1, hinge.motor.motorSpeed);
        Assert.False(chair.ChairRigidbody.isKinematic);
        // Turned to -30 with a target of -20, the angle must rise, so the speed below is +1.
        chair.CarTorque.transform.rotation = Quaternion.Euler(0, 0, -30);
        chair.CarTorque.TargetAngle = -20;
        Host.Frames(2);
        Assert.Equal(1, hinge.motor.motorSpeed);
    }

    [Fact]
    public void Ordeal_triggers_free_the_road_release_the_car_and_swap_the_scenery()
    {
        WheelChairBehaviour chair = Start();
        Collider2D wheel = chair.WheelRigidbody.collider2D;
        var detect = Script<OrdealDetectWheel>(d => d.Block = (BoxCollider2D)Body("Block"));
        Enter(detect, wheel);
        Assert.False(detect.Block.enabled);

        var release = Script<OrdealReleaseCar>(r => { r.Car = Body("Car").rigidbody2D; r.InvisibleBlock = Body("Wall").gameObject; });
        release.Car.isKinematic = true;
        Enter(release, wheel);
        Assert.False(release.Car.isKinematic || release.InvisibleBlock.activeSelf);

        // Set by hand because this test skips the seating that gives the chair this name in the
        // first test.
        chair.name = "WheelChair";
        var swap = Script<OrdealDetectWheelChair>(d =>
        {
            // Every public field gets a body named after it, so the asserts can reach each object
            // through its field.
            foreach (var field in typeof(OrdealDetectWheelChair).GetFields()) field.SetValue(d, Body(field.Name).gameObject);
            d.Bridge.SetActive(false);
        });
        Enter(swap, chair);
        Assert.False(swap.Bar.activeSelf || swap.Worker.activeSelf || swap.Fisherman.activeSelf);
        Assert.True(swap.Bridge.activeSelf);

        var sky = Script<OrdealFadeInSprites>(f => f.AllSprites = new[] { f.gameObject.AddComponent<SpriteRenderer>() });
        Enter(sky, chair);
        Host.Run(5);
        Assert.InRange(sky.AllSprites[0].color.a, 0.99f, 1);
    }

    [Fact]
    public void Fall_cutscene_drops_the_sign_after_3_s_and_the_credits_fade_out()
    {
        Start();
        var sign = Script<OrdealFallingSignBehaviour>(s => s.DeathZone = Body("Zone").gameObject);
        Host.Clip(sign.gameObject.AddComponent<Animation>(), "Fall");
        var cutscene = Script<OrdealFallCutsceneController>(c =>
        {
            c.Pedestrian = Body("Pedestrian").gameObject;
            (c.FallingPedestrian = Body("Falling").gameObject).SetActive(false);
            c.FallingSignAnimation = sign.animation;
        });
        Enter(cutscene, scene.Character);
        Host.Run(3.1f);
        Assert.True(!cutscene.Pedestrian.activeSelf && cutscene.FallingPedestrian.activeSelf);
        Assert.Equal("Fall", Host.PlayingClip(sign.animation));

        // The sign's animation end plays the metal impact, hides its death zone and shakes for 0.1
        // s.
        Host.Send(sign.gameObject, "OnAnimationEnded", null);
        Assert.Same(sign.SfxMetalImpact.Clip, sign.Source.clip);
        Assert.False(sign.DeathZone.activeSelf);
        Assert.Equal(0.1f, scene.Shaker.Duration, 4);

        Enter(Script<OrdealCreditsFadeOut>(), scene.Character);
        Host.Run(8.2f);
        Assert.Equal("IntroCinematics", Host.LevelLoaded);
    }
}
