/*
 * Checks the character's movement under scripted input: run speed, stopping, turning and jumping,
 * when a jump is allowed off the ground, downhill slopes, slow motion, speed and flat zones, and
 * the sway of hair and skirt. Host.Axis and Host.Button set input that later frames read, and
 * scene.Play forces an animator state. Each step therefore sets input or state first, then
 * advances frames before checking the body's velocity, transforms or animator parameters.
 */
using UnityEngine;
using Xunit;

public class J13_RunAndJumpTests : EngineTest
{
    /// <summary>
    /// Gives the local z angle in -180..180 degrees, so 350 reads as -10 and a backward tilt counts
    /// as negative.
    /// </summary>
    static float Angle(Transform t)
    {
        float z = t.localRotation.eulerAngles.z;
        return z > 180 ? z - 360 : z;
    }

    [Fact]
    public void J13_The_character_runs_up_to_its_speed_stops_turns_and_jumps()
    {
        var scene = new GameScene();
        Host.Frame();
        scene.Play("Idle");

        Host.Axis("Horizontal", 1);
        Host.Run(0.2f);
        // Within 0.2 s the run reaches its full 4 units a second and carries the character past x
        // 1.3 from its start at 1.
        Assert.Equal(4f, scene.Body.velocity.x, 3);
        Assert.True(scene.Character.transform.position.x > 1.3f);
        scene.Play("Running");
        Host.Frame();
        // In the Running state the sound system's own source holds the footsteps clip.
        Assert.Same(scene.SoundSystem.SfxFootsteps.Clip, scene.SoundSystem.GetComponent<AudioSource>().clip);

        Host.Axis("Horizontal", 0);
        Host.Frames(2);
        // Two frames after the input drops, horizontal speed is exactly 0.
        Assert.Equal(0f, scene.Body.velocity.x);

        Host.Axis("Horizontal", -1);
        Host.Run(0.1f);
        Assert.True(scene.Body.velocity.x < 0);
        Assert.False(scene.Character.IsFacingRight);
        // Turning left mirrors the character through a localScale.x of -1.
        Assert.Equal(-1f, scene.Character.transform.localScale.x);

        Host.Button("Jump", true);
        Host.Frame();
        // A jump sets the vertical speed to 5 and fires the jumping trigger.
        Assert.Equal(5f, scene.Body.velocity.y);
        Assert.True(Host.TriggerSet(scene.Animator, "TriggerJumping"));
    }

    [Theory, InlineData(false, 0f), InlineData(true, 5f)]
    public void J13_Off_the_ground_only_a_fallout_zone_under_the_foot_allows_a_jump(bool fallout, float jumpSpeed)
    {
        var scene = new GameScene();
        // The zone sits just under the foot at x -5, on the terrain layer and tagged FalloutZone;
        // without it the character at x -5 gets no upward speed from a jump.
        if (fallout) GameScene.Node("Fallout", scene.Levels[0], -5, -0.2f, "FalloutZone", GameScene.Terrain).AddComponent<BoxCollider2D>();
        Host.Frame();
        scene.Character.transform.position = new Vector3(-5, 0, 0);
        scene.Play("Idle");

        Host.Button("Jump", true);
        Host.Frame();

        Assert.Equal(jumpSpeed, scene.Body.velocity.y);
    }

    [Fact]
    public void J13_On_a_downhill_input_does_not_push_and_a_jump_adds_the_downhill_impulse()
    {
        var scene = new GameScene();
        // Tagging the level's ground Downhill stops input from pushing; the jump then adds 1.4
        // forward on top of the usual 5 upward.
        scene.Levels[0].transform.FindChild("Ground").gameObject.tag = "Downhill";
        Host.Frame();
        scene.Play("Idle");

        Host.Axis("Horizontal", 1);
        Host.Frames(3);
        Assert.Equal(0f, scene.Body.velocity.x);
        Host.Button("Jump", true);
        Host.Frame();

        Assert.Equal(new Vector2(1.4f, 5), scene.Body.velocity);
    }

    [Fact]
    public void J13_Slow_motion_mode_slows_a_jump_and_restores_the_speed_on_landing()
    {
        var scene = new GameScene();
        Host.Frame();
        scene.Character.SlowMotionMode = true;
        scene.Body.velocity = new Vector2(2, 5);

        // Slow motion halves gravity for the jump and lowers the upward speed from 5 to 3.6;
        // landing in Idle sets gravity to 0.9 and gives back the 5.
        scene.Play("Jumping");
        Host.Frame();
        Assert.Equal(0.5f, scene.Body.gravityScale);
        Assert.Equal(3.6f, scene.Body.velocity.y, 4);
        scene.Play("Idle");
        Host.Frame();

        Assert.Equal(0.9f, scene.Body.gravityScale);
        Assert.Equal(5f, scene.Body.velocity.y, 4);
    }

    [Fact]
    public void J13_Speed_zones_cap_the_speed_and_flat_zones_level_the_terrain_angle()
    {
        var scene = new GameScene();
        // A 2 × 1 box tilted 10 degrees under the character's start gives a terrain angle of 10.
        GameObject slope = GameScene.Node("Slope", scene.Levels[0], 1, -0.5f, layer: GameScene.Terrain);
        slope.transform.localRotation = Quaternion.Euler(0, 0, 10);
        slope.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
        Host.Frame();
        scene.Play("Idle");
        GameObject zone = GameScene.Node("Zone", scene.CurrentLevel);
        zone.AddComponent<FlatZone>();
        zone.AddComponent<SpeedZone>();
        Collider2D character = scene.Character.collider2D;

        Host.Frame();
        Assert.Equal(10f, Host.FloatParameter(scene.Animator, "Terrain Angle"), 3);
        // Inside the flat zone the angle reads 0, and leaving the zone brings back the 10.
        Host.Send(zone, "OnTriggerEnter2D", character);
        Host.Frame();
        Assert.Equal(0f, Host.FloatParameter(scene.Animator, "Terrain Angle"));
        Host.Send(zone, "OnTriggerExit2D", character);
        Host.Frame();
        Assert.Equal(10f, Host.FloatParameter(scene.Animator, "Terrain Angle"), 3);

        scene.Body.velocity = new Vector2(-3, 1);
        // With no frame run, the stay message alone caps horizontal speed at 1 and keeps its sign
        // and the y speed: (-3, 1) becomes (-1, 1).
        Host.Send(zone, "OnTriggerStay2D", character);
        Assert.Equal(new Vector2(-1, 1), scene.Body.velocity);
    }

    [Fact]
    public void J13_Hair_and_skirt_sway_with_the_input_and_the_armature_follows_the_body()
    {
        var scene = new GameScene();
        Storage.Instance.Settings.CharacterId = 1;
        Host.Frame();
        scene.Play("Running");

        Host.Axis("Horizontal", 1);
        Host.Run(1);

        // Full input swings the hair back to about -30 degrees and the skirt to between -5 and
        // -12; half input eases the hair to about -17.
        Assert.InRange(Angle(scene.Character.Hair.transform), -35f, -25f);
        Assert.InRange(Angle(scene.Character.Skirt.transform), -12f, -5f);
        Host.Axis("Horizontal", 0.5f);
        Host.Run(3);
        Assert.InRange(Angle(scene.Character.Hair.transform), -19f, -16f);
        Transform armature = scene.Character.transform.FindChild("Armature");
        // The armature trails the character by up to 0.1 units and sits at or just below y 0.
        Assert.InRange(armature.position.x - scene.Character.transform.position.x, -0.1f, -0.01f);
        Assert.InRange(armature.position.y, -0.04f, 0f);
    }
}
