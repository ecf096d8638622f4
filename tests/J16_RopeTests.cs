/*
 * Builds a three-link rope with a disabled electric switch, lets the scene run, then simulates
 * contacts by sending trigger messages to a link's collider child. A grab happens only when the
 * character is in Jumping and its Hands collider touches a link. The character is then parented to
 * the link, passes on its horizontal speed, and can swing, climb and jump off. An enabled switch
 * charges the rope, so hanging on it spawns a ragdoll, and a box touching the held link is thrown.
 */
using UnityEngine;
using Xunit;

public class J16_RopeTests : EngineTest
{
    readonly GameScene scene;
    /// <summary>
    /// Filled at the end of the constructor with the links as found in the current level, top link
    /// first.
    /// </summary>
    readonly Transform[] links = new Transform[3];

    /// <summary>Level 0 gets a conducting rope of three links (0 on top) at x 3, each link with three children; the scene starts.</summary>
    public J16_RopeTests()
    {
        scene = new GameScene();
        GameObject rope = GameScene.Node("Rope", scene.Levels[0], 3, 3);
        rope.AddComponent<Rope>().CanConductElectricity = true;
        // The switch has no electricity sources and an IntervalOn of 100, and stays disabled until
        // a test enables it.
        var switcher = GameScene.Node("Switch", scene.Levels[0]).AddComponent<ElectricSwitchBehaviour>();
        switcher.Rope = rope.GetComponent<Rope>();
        switcher.ElectricitySources = new ElectricityBehaviour[0];
        switcher.IntervalOn = 100;
        switcher.enabled = false;
        // Each link sits 0.5 below the previous one. The top link allows no climbing up and the
        // bottom link no climbing down, and each link after the first is joined both ways to the
        // one above.
        RopeLink upper = null;
        for (int i = 0; i < 3; i++)
        {
            GameObject link = GameScene.Node("Link" + i, rope, 0, -0.5f * i);
            link.AddComponent<Rigidbody2D>();
            var ropeLink = link.AddComponent<RopeLink>();
            ropeLink.Id = i + 1;
            ropeLink.CanClimbUp = i > 0;
            ropeLink.CanClimbDown = i < 2;
            if (upper != null) (ropeLink.UpperLink = upper).LowerLink = ropeLink;
            GameScene.Node("Collider", link).AddComponent<BoxCollider2D>().gameObject.AddComponent<RopeLinkCollider>();
            GameScene.Node("Sprite", link).AddComponent<SpriteRenderer>();
            GameScene.Node("Knot", link);
            upper = ropeLink;
        }
        // Five seconds of running start the scene before the links are looked up by path under the
        // current level's Rope.
        Host.Run(5);
        for (int i = 0; i < 3; i++) links[i] = scene.CurrentLevel.transform.FindChild("Rope/Link" + i);
    }

    void Touch(int link, Collider2D collider)
    {
        // Delivers OnTriggerEnter2D straight to the link's Collider child, which carries the
        // RopeLinkCollider.
        Host.Send(links[link].FindChild("Collider").gameObject, "OnTriggerEnter2D", collider);
    }

    void JumpAndGrab(int link)
    {
        scene.Play("Jumping");
        // A velocity of (2, 1) gives the character a horizontal speed of 2 for the grabbed link to
        // take over.
        scene.Body.velocity = new Vector2(2, 1);
        Host.Frame();
        Touch(link, scene.Character.transform.FindChild("Hands").collider2D);
    }

    [Fact]
    public void J16_A_jump_grabs_the_rope_to_swing_climb_and_jump_off_with_its_speed()
    {
        JumpAndGrab(1);
        Transform character = scene.Character.transform;
        Assert.Same(links[1], character.parent);
        // The character hangs 0.5 below the link's origin, and the link moves at (2, 0): the
        // jump's horizontal speed without its vertical part.
        Assert.Equal(new Vector3(0, -0.5f, 0), character.localPosition);
        Assert.Equal(new Vector2(2, 0), links[1].rigidbody2D.velocity);
        Assert.True(Host.TriggerSet(scene.Animator, "TriggerHangingOnRope"));

        scene.Play("HangingOnRope");
        // Swinging left for four frames plays the right-hand rope sound and lowers the link's x
        // speed below 2.
        Host.Axis("Horizontal", -1);
        Host.Frames(4);
        Assert.Same(scene.SoundSystem.SfxRopeRight.Clip, scene.SoundSystem.GetComponent<AudioSource>().clip);
        Assert.True(links[1].rigidbody2D.velocity.x < 2);

        Host.Axis("Horizontal", 0);
        Host.Axis("Vertical", 1);
        Host.Frames(2);
        // Climbing up moves the character to link 0. Two more frames still leave it there, because
        // the top link does not allow climbing further up.
        Assert.Same(links[0], character.parent);
        Host.Frames(2);
        Assert.Same(links[0], character.parent);

        float ropeSpeed = links[0].rigidbody2D.velocity.x;
        Host.Button("Jump", true);
        Host.Frame();
        Assert.Null(character.parent);
        // Jumping off gives 1.2 times the link's x speed plus a fixed upward 5; a link speed of
        // 1.5, for instance, gives (1.8, 5).
        Assert.Equal(new Vector2(ropeSpeed * 1.2f, 5), scene.Body.velocity);
        Assert.True(Host.TriggerSet(scene.Animator, "TriggerJumping"));
    }

    [Fact]
    public void J16_A_charged_rope_kills_the_character_hanging_on_it()
    {
        // Even with the switch running, no ragdoll appears until the character hangs on a link.
        scene.CurrentLevel.transform.FindChild("Switch").GetComponent<ElectricSwitchBehaviour>().enabled = true;
        Host.Frames(2);
        Assert.Null(scene.Ragdoll);

        JumpAndGrab(2);
        Host.Frame();

        Assert.NotNull(scene.Ragdoll);
    }

    [Fact]
    public void J16_Only_a_jump_grabs_and_a_box_hitting_a_link_is_thrown_only_while_the_character_hangs_on_it()
    {
        GameObject box = GameScene.Node("Box", scene.CurrentLevel, 3, 2, "Box");
        Collider2D boxCollider = box.AddComponent<BoxCollider2D>();
        box.AddComponent<Rigidbody2D>();
        scene.Play("Idle");
        Host.Frame();
        // In Idle, neither the hands nor the box touching link 1 has any effect: the character
        // stays unparented and the box stays at rest.
        Touch(1, scene.Character.transform.FindChild("Hands").collider2D);
        Touch(1, boxCollider);
        Assert.Null(scene.Character.transform.parent);
        Assert.Equal(Vector2.zero, box.rigidbody2D.velocity);

        JumpAndGrab(1);
        Touch(1, boxCollider);

        // With the character hanging on link 1, the same box contact throws the box at (5, 4).
        Assert.Equal(new Vector2(5, 4), box.rigidbody2D.velocity);
    }
}
