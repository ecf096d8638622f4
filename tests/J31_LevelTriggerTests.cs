/*
 * Checks the general level triggers. Each one is wired to simple targets and touched by a tagged
 * body. Its targets, collider and shake are then read back, some after scaled time. Other cases
 * show that untagged bodies are ignored except by the camera shake, that messages go to a target
 * or a named source, and that the speed limit and the boundary trigger act on a cart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class J31_LevelTriggerTests : LevelPieceTest
{
    [Fact]
    public void J31_Triggers_act_on_the_player_and_stop_or_destroy_after_a_delay()
    {
        Started();
        GameObject door = new GameObject("Door"), wall = new GameObject("Wall"), crate = new GameObject("Crate");
        door.SetActive(false);
        var sign = new GameObject("Sign").AddComponent<Animation>();
        Host.Clip(sign, "Fall", 0.5f);
        var sparks = new GameObject("Sparks").AddComponent<ParticleSystem>();
        var triggers = new Component[] {
            Trigger<TriggerObjectState>(t => (t.Objects, t.Active) = (new[] { door }, true)),
            Trigger<TriggerDisableObject>(t => t.TargetGameObject = wall),
            Trigger<TriggerDestroyObject>(t => (t.TargetObject, t.DelayInSeconds) = (crate, 1)),
            Trigger<TriggerPlayAnimation>(t => (t.TargetAnimation, t.Clip, t.AutoStop) = (sign, "Fall", true)),
            Trigger<TriggerPlayParticleSystem>(t => (t.Particles, t.AutoStop, t.AutoStopDelay) = (sparks, true, 2)),
            Trigger<TriggerShakeCamera>(t => t.OnlyOnce = true) };
        foreach (Component trigger in triggers) Touch(trigger, Body("Player"));
        // After one player touch, the door is shown, the wall hidden, the sign playing once, the
        // sparks running and a 0.3 s shake set.
        Assert.Equal((true, false, "Fall", WrapMode.Once, true, 0.3f), (door.activeSelf, wall.activeSelf, Host.PlayingClip(sign), sign.wrapMode, sparks.isPlaying, Shaker.Duration));
        // Only the object disabler and the delayed destroyer keep their colliders on.
        Assert.Equal(new[] { false, true, true, false, false, false }, triggers.Select(t => t.collider2D.enabled));
        Time.timeScale = 0.5f; // the delays count scaled time
        // At half speed the 1 s destroy delay ends at 2 s of run time, between 1.98 and 2, and the
        // sign's clip is stopped by then too.
        Host.Run(1.98f);
        // A destroyed Unity object tests false, so crate reads as whether it still exists.
        Assert.True(crate && Host.PlayingClip(sign) != null);
        Host.Run(0.02f);
        Assert.False(crate || Host.PlayingClip(sign) != null);
        Host.Run(2);
        // The sparks' 2 s stop delay likewise ends by 4 s of run time.
        Assert.False(sparks.isPlaying);
    }

    [Fact]
    public void J31_Triggers_ignore_other_tags_but_the_camera_shake_takes_any()
    {
        Started();
        var crate = new GameObject("Crate");
        Rigidbody2D stone = Body("Untagged");
        // Their targets are unset: a trigger that acted would throw.
        foreach (Component trigger in new Component[] { Trigger<TriggerObjectState>(), Trigger<TriggerDisableObject>(),
            Trigger<TriggerDestroyObject>(t => t.TargetObject = crate), Trigger<TriggerRemoveComponent>(), Trigger<TriggerPlayAnimation>(),
            Trigger<TriggerSendMessage>(t => t.SourceTag = "Player"), Trigger<TriggerPlayParticleSystem>(), Trigger<TaxiDriverBehaviour>() })
            Touch(trigger, stone);
        Host.Frame();
        // The crate still exists, so the destroyer ignored the untagged body.
        Assert.True(crate);
        Touch(Trigger<TriggerShakeCamera>(), stone);
        Assert.Equal(0.3f, Shaker.Duration);
    }

    [Fact]
    public void J31_Messages_reach_the_target_or_the_named_source_once()
    {
        var worker = new GameObject("Worker").AddComponent<WorkerMeltingBehaviour>();
        worker.Cracks = new[] { worker.gameObject.AddComponent<SpriteRenderer>(), new GameObject("Crack").AddComponent<SpriteRenderer>() };
        foreach (SpriteRenderer crack in worker.Cracks) crack.enabled = false;
        var knock = Trigger<TriggerSendMessage>(t => (t.SourceTag, t.TargetObject, t.Message) = ("Player", worker.gameObject, "OnKnock"));
        Touch(knock, Body("Player"));
        // The first knock enables only the first crack.
        Assert.Equal(new[] { true, false }, worker.Cracks.Select(c => c.enabled));
        var button = new GameObject("Button").AddComponent<ButtonBehaviour>();
        (button.Controller, button.Command) = (worker.gameObject, "OnKnock");
        // The button sends the same OnKnock to the worker, which enables the second crack.
        Host.Send(button.gameObject, "OnMouseUpAsButton", null);
        Touch(knock, Body("Player")); // past the last crack
        Assert.Equal(new[] { true, true }, worker.Cracks.Select(c => c.enabled));

        Rigidbody2D can = Body("Box", "TrashCan");
        can.gameObject.AddComponent<TrashCanBehaviour>();
        can.rotation = 30;
        var straighten = Trigger<TriggerSendMessage>(t => (t.SourceTag, t.SourceObject, t.Message, t.PlayOnlyOnce) = ("Box", can.gameObject, "StraightUp", true));
        Touch(straighten, Body("Box", "Crate")); // another name: ignored (it has no receiver)
        Touch(straighten, can);
        // The can's own touch straightens it to 0°, fixes its angle and turns the one-shot
        // trigger's collider off.
        Assert.Equal((0f, true, false), (can.rotation, can.fixedAngle, straighten.collider2D.enabled));

        var sensor = Trigger<ContactSensor>();
        Touch(sensor, knock, "OnTriggerExit2D");
        // The sensor records the collider leaving it as its ledge.
        Assert.Same(knock.collider2D, sensor.Ledge);
    }

    [Fact]
    public void J31_Triggers_disable_the_named_speed_limit_and_a_collider_within_bounds()
    {
        Rigidbody2D cart = Body("Box");
        var limiter = cart.gameObject.AddComponent<SpeedController>();
        cart.velocity = new Vector2(3, 4);
        Host.Frame();
        // The limiter scales (3, 4), of length 5, down to length 2 in the same direction: (1.2,
        // 1.6).
        Near(new Vector2(1.2f, 1.6f), cart.velocity);
        // The component is named by a string, and the touch disables it.
        Touch(Trigger<TriggerRemoveComponent>(t => t.Component = "SpeedController"), cart);
        Assert.False(limiter.enabled);
        var within = Trigger<TriggerDisableObjectWithinBoundaries>(t => (t.LeftBoundary, t.RightBoundary, t.Target) = (t.transform, Child(t, "Right").transform, cart.collider2D));
        within.RightBoundary.position = new Vector3(4, 0, 0);
        // The left boundary sits at the trigger's own position and the right one at x 4. The
        // collider is off only at x 2, between them.
        foreach (var (x, enabled) in new[] { (-1f, true), (2f, false), (5f, true) })
        {
            cart.transform.position = new Vector3(x, 0, 0);
            Host.Frame();
            Assert.Equal(enabled, cart.collider2D.enabled);
        }
    }
}
