/*
 * Checks the four-button main menu. The selected button's thin sprite turns white and the others
 * gray. The arrow keys move the selection and wrap at both ends. Return, Jump or a mouse click
 * runs the selected button: button 1 opens street selection, button 3 quits and button 0 fades to
 * "Main".
 */
using UnityEngine;
using Xunit;

public class J5_MainMenuTests : EngineTest
{
    [Fact]
    public void J5_Main_menu_Down_and_Return_show_the_street_selection_with_the_menu_disabled()
    {
        var scene = new MenuScene();
        Assert.Equal(Color.white, scene.Thin(0).color);
        MenuScene.Press(KeyCode.DownArrow);
        Assert.Equal(Color.white, scene.Thin(1).color);
        Assert.Equal(Color.gray, scene.Thin(0).color);

        // Return on button 1 swaps the main menu for street selection and turns off the menu
        // controller and the button colliders, so neither keys nor clicks reach the main menu.
        MenuScene.Press(KeyCode.Return);
        Assert.False(scene.Cinematics.MainMenu.activeSelf);
        Assert.True(scene.Cinematics.StreetSelectionMenu.activeSelf);
        Assert.False(scene.Controller.enabled);
        Assert.False(scene.Buttons[0].collider2D.enabled);
    }

    [Fact]
    public void J5_Up_and_Down_wrap_and_Jump_clicks_Exit_which_quits()
    {
        var scene = new MenuScene();
        // Up from button 0 wraps to button 3, and Down from 3 wraps back to 0.
        MenuScene.Press(KeyCode.UpArrow);
        Assert.Equal(Color.white, scene.Thin(3).color);
        MenuScene.Press(KeyCode.DownArrow);
        Assert.Equal(Color.white, scene.Thin(0).color);
        Assert.Equal(Color.gray, scene.Thin(3).color);
        MenuScene.Press(KeyCode.UpArrow);
        Assert.False(Host.QuitAsked);
        Host.PressButton("Jump");
        Assert.True(Host.QuitAsked);
    }

    [Fact]
    public void J5_Mouse_selects_and_clicks_Resume_which_fades_to_Main_ignoring_clicks_meanwhile()
    {
        var scene = new MenuScene();
        // Hovering selects the button and plays the change sound. Leaving grays it again.
        scene.Buttons[2].SendMessage("OnMouseEnter");
        Assert.Equal(Color.white, scene.Thin(2).color);
        Assert.Equal(Color.gray, scene.Thin(0).color);
        Assert.Same(scene.Controller.ButtonChange.Clip, scene.Controller.Source.clip);
        scene.Buttons[2].SendMessage("OnMouseExit");
        Assert.Equal(Color.gray, scene.Thin(2).color);

        // The click on button 0 plays the click sound and starts the fade. The click on button 3
        // during the fade is ignored, so no quit is requested.
        scene.Buttons[0].SendMessage("OnMouseUpAsButton");
        Assert.Same(scene.Controller.ButtonClick.Clip, scene.Controller.Source.clip);
        scene.Buttons[3].SendMessage("OnMouseUpAsButton");
        // The music has stopped by 0.5 s, but the level load only comes after about 1.1 s.
        Host.Run(0.5f);
        Assert.False(scene.Sound.MusicChannel.isPlaying);
        Assert.Null(Host.LevelLoaded);
        Host.Run(0.6f);
        Assert.Equal("Main", Host.LevelLoaded);
        Assert.False(Host.QuitAsked);
    }
}
