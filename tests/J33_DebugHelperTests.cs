/*
 * Checks the debug helpers. A dummy controller moves a body from the Horizontal axis and the Jump
 * button, and the H key makes it the level manager's active target. A sprite component mirrors its
 * transform's rotation as Euler angles. The Trace logger prints only the messages whose option is
 * enabled, which is checked by capturing console output.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class J33_DebugHelperTests : LevelPieceTest
{
    [Fact]
    public void J33_Dummy_moves_by_stick_and_jump_and_H_makes_it_the_target()
    {
        LevelManager manager = Started().LevelManager;
        Rigidbody2D dummy = Body("Player");
        dummy.gameObject.AddComponent<DummyCharacterController>();
        // The dummy is driven by the Horizontal axis, and its velocity is read two frames later.
        Host.Axis("Horizontal", 1);
        Host.Frames(2); // the physics step takes the input of the frame before
        Near(new Vector2(0.4f, 0), dummy.velocity);
        Host.Axis("Horizontal", 0);
        // The axis is released before the jump, yet the expected x velocity is still above zero.
        Host.PressButton("Jump");
        Host.Frame();
        Near(new Vector2(0.8f, 7.2f), dummy.velocity);
        Host.Press(KeyCode.H);
        Assert.Same(dummy.transform, manager.ActiveTarget);
    }

    [Fact]
    public void J33_Sprite_properties_mirror_rotation_and_trace_logs_enabled_options()
    {
        var sprite = new GameObject("Sprite").AddComponent<SpriteProperties>();
        sprite.transform.rotation = Quaternion.Euler(0, 0, 30);
        // EulerRotation is only read after a frame has run.
        Host.Frame();
        Near(new Vector3(0, 0, 30), sprite.EulerRotation);
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        // No options are enabled yet, so this message must not appear in the captured output.
        Trace.Log(TracingOptions.Puzzle, "none yet");
        UnityEngine.Object.FindObjectOfType<Trace>().Options = TracingOptions.Puzzle | TracingOptions.Sound;
        Trace.Log(TracingOptions.Puzzle, "shown {0}", 1);
        Trace.LogWarning(TracingOptions.Sound, "warned");
        // Misc is not among the enabled options, so this error is dropped. Each shown message gets
        // one line with a "Log:" or "Warning:" prefix. Carriage returns are stripped so the
        // comparison holds for either newline style.
        Trace.LogError(TracingOptions.Misc, "hidden");
        Console.SetOut(console);
        Assert.Equal("Log: shown 1\nWarning: warned\n", output.ToString().Replace("\r", ""));
    }
}
