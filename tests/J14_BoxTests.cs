/*
 * Drives the character beside a box with the Hold button and checks what holding does to the box's
 * physics. While held, the character's SpringJoint2D is enabled and connected to the box, and the
 * box's mass drops; releasing undoes both. A crate with DynamicMassBehaviour and BreakOnRelease
 * takes its kinematic mass while held. It loses its velocity when the push input stops or the hold
 * ends.
 */
using UnityEngine;
using Xunit;

public class J14_BoxTests : EngineTest
{
    [Fact]
    public void J14_Holding_a_box_takes_it_on_the_spring_at_its_dragging_mass_and_letting_go_restores_it()
    {
        var scene = new GameScene();
        Rigidbody2D box = scene.StartBesideBox();
        var joint = scene.Character.GetComponent<SpringJoint2D>();

        // Two frames let the hold take effect before the joint is read. StartBesideBox hands back
        // the box's Rigidbody2D, so its mass can be compared before and after.
        Host.Button("Hold", true);
        Host.Frames(2);
        Assert.True(joint.enabled && scene.LevelManager.IsCharacterHoldingBox);
        Assert.Same(box, joint.connectedBody);
        // Anchor, distance and the lowered mass of 3 are set by the hold.
        Assert.Equal(new Vector2(-0.3f, 0), joint.connectedAnchor);
        Assert.Equal(0.5f, joint.distance);
        Assert.Equal(3f, box.mass);

        Host.Button("Hold", false);
        Host.Frames(2);
        Assert.False(joint.enabled);
        Assert.Null(joint.connectedBody);
        Assert.Equal(10f, box.mass);
    }

    [Fact]
    public void J14_Pulling_a_box_is_slower_and_does_not_turn_the_character()
    {
        var scene = new GameScene();
        scene.StartBesideBox();
        Host.Button("Hold", true);
        Host.Frames(2);

        scene.Play("Pulling");
        Host.Axis("Horizontal", -1);
        Host.Frames(5);

        // Pulling at axis -1 gives a velocity of -2, and the character still faces right, so it
        // does not turn toward the direction of travel.
        Assert.Equal(-2f, scene.Body.velocity.x, 3);
        Assert.True(scene.Character.IsFacingRight);
    }

    [Fact]
    public void J14_Crates_take_their_mass_from_the_hold_and_stop_when_the_box_is_let_go_or_stops()
    {
        var scene = new GameScene();
        GameObject crate = GameScene.Node("Crate", scene.Levels[0], 5, 0.5f);
        var mass = crate.AddComponent<DynamicMassBehaviour>();
        mass.StationaryMass = 10;
        mass.KinematicMass = 1;
        crate.AddComponent<BreakOnRelease>();
        scene.StartBesideBox();
        // The body checked is the Crate child found in the current level once the scene has
        // started. One frame lets DynamicMassBehaviour apply the stationary mass of 10.
        Rigidbody2D body = scene.CurrentLevel.transform.FindChild("Crate").rigidbody2D;
        Host.Frame();
        Assert.Equal(10f, body.mass);

        Host.Button("Hold", true);
        Host.Frames(3);
        Assert.Equal(1f, body.mass);
        scene.Play("Pushing");
        Host.Axis("Horizontal", 1);
        Host.Frames(3);
        // A velocity is forced onto the crate and the horizontal input dropped; within three
        // frames the velocity is zeroed, so the crate stops once pushing stops.
        body.velocity = Vector2.right;
        Host.Axis("Horizontal", 0);
        Host.Frames(3);
        Assert.Equal(Vector2.zero, body.velocity);

        // A single frame with the hold still on leaves a fresh velocity untouched, while letting
        // go zeroes it and restores the stationary mass.
        body.velocity = Vector2.right;
        Host.Frame();
        Assert.Equal(Vector2.right, body.velocity);
        Host.Button("Hold", false);
        Host.Frames(3);
        Assert.Equal(Vector2.zero, body.velocity);
        Assert.Equal(10f, body.mass);
    }
}
