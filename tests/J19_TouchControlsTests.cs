/*
 * Checks the on-screen joystick and jump button, children of the InputController found by name.
 * Their GUITexture insets are set in pixels, so touch positions map to known values. With
 * UseTouchInterface on, both are shown and only touches drive InputController's joystick and jump
 * queries. With it off, both are hidden and the keyboard axes and Jump button are used.
 */
using UnityEngine;
using Xunit;

public class J19_TouchControlsTests : EngineTest
{
    readonly GameScene scene;
    readonly GameObject joystick, jump;

    public J19_TouchControlsTests()
    {
        scene = new GameScene();
        joystick = scene.InputController.transform.FindChild("Joystick").gameObject;
        jump = scene.InputController.transform.FindChild("JumpButton").gameObject;
        // The joystick inset spans x 0 to 200 and y 0 to 100, with centre (100, 50); the jump
        // button spans x 1000 to 1200 and y 0 to 200.
        joystick.GetComponent<GUITexture>().pixelInset = new Rect(0, 0, 200, 100);
        jump.GetComponent<GUITexture>().pixelInset = new Rect(1000, 0, 200, 200);
    }

    [Fact]
    public void J19_With_UseTouchInterface_the_joystick_and_jump_button_give_the_input()
    {
        scene.InputController.UseTouchInterface = true;
        Host.Axis("Horizontal", -1);
        Host.Button("Jump", true);
        Host.Frame();
        Assert.True(joystick.activeSelf && jump.activeSelf);
        // The keyboard input set above is ignored while the touch interface is on.
        Assert.Equal(Vector2.zero, InputController.GetJoystickInput());
        Assert.False(InputController.IsJumpButtonStillPressed());

        Host.Touches((150, 75, TouchPhase.Began), (1100, 10, TouchPhase.Began));
        Host.Frame();
        // A touch at (150, 75) maps against the inset's centre and half-size: (150 - 100) / 100 =
        // 0.5 and (75 - 50) / 50 = 0.5.
        Assert.Equal(new Vector2(0.5f, 0.5f), InputController.GetJoystickInput());
        Assert.True(InputController.HasJumpButtonBeenPressed());
        Host.Touches((-50, 75, TouchPhase.Moved), (1100, 10, TouchPhase.Stationary));
        Host.Frame();
        // Dragging to x -50 leaves the inset and gives zero. A stationary jump touch counts as
        // held but not as newly pressed.
        Assert.Equal(Vector2.zero, InputController.GetJoystickInput());
        Assert.False(InputController.HasJumpButtonBeenPressed());
        Assert.True(InputController.IsJumpButtonStillPressed());
        Host.Touches((0, 99, TouchPhase.Moved));
        Host.Frame();
        // At (0, 99), on the inset's left edge, (0 - 100) / 100 = -1 and (99 - 50) / 50 = 0.98.
        // With no jump touch, the button reads as released.
        Assert.Equal(new Vector2(-1, 0.98f), InputController.GetJoystickInput());
        Assert.False(InputController.IsJumpButtonStillPressed());
    }

    [Fact]
    public void J19_Without_UseTouchInterface_both_are_hidden_and_the_keyboard_is_used()
    {
        Host.Touches((150, 75, TouchPhase.Began), (1100, 10, TouchPhase.Began));
        Host.Axis("Horizontal", -1);
        Host.Axis("Vertical", 0.5f);
        Host.Button("Jump", true);
        Host.Frame();
        Assert.False(joystick.activeSelf || jump.activeSelf);
        Assert.Equal(new Vector2(-1, 0.5f), InputController.GetJoystickInput());
        Assert.True(InputController.IsJumpButtonStillPressed());
    }
}
