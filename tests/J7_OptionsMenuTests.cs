/*
 * Checks the options menu. Opening it sets timeScale to 0, pauses audio and disables the main menu
 * controller. Down from the top row reaches sound, music, ambient, character, controls and then
 * the row that closes the menu. Up from the top wraps to the exit row. Return on a value row
 * enters edit mode and hides its icon, Left and Right change the value, and Down or Up leaves the
 * row. The value is saved only if it changed.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class J7_OptionsMenuTests : EngineTest
{
    /// <summary>
    /// True once settings have been written to the data file.
    /// </summary>
    bool Saved { get { return File.Exists(Path.Combine(Folder, "ObreVio.app", "info.dat")); } }

    static void Press(KeyCode key, int times = 1)
    {
        MenuScene.Press(key, times);
    }

    [Fact]
    public void J7_Options_menu_pauses_changes_the_sound_volume_saves_it_rounded_and_Return_closes_it()
    {
        var scene = new MenuScene();
        OptionsMenuBehaviour options = scene.OpenOptions();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        Assert.False(scene.Controller.enabled);

        Press(KeyCode.Return);
        Assert.False(options.SoundIcon.enabled);
        // From a stored 9 (0.9), one step gives 0.95. Leaving the row saves that as 10.
        Press(KeyCode.RightArrow);
        Assert.Equal(0.95f, scene.Sound.SfxVolume, 4);
        Press(KeyCode.DownArrow);
        Assert.True(options.SoundIcon.enabled);
        Assert.True(Saved);
        Assert.Equal(10, Storage.Instance.Settings.SoundVolume);

        // Down from row 1 four times reaches row 5, where Return closes the menu and restores
        // time, audio and the controller.
        Press(KeyCode.DownArrow, 4);
        Press(KeyCode.Return);
        Assert.True(options == null);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.True(scene.Controller.enabled);
    }

    [Fact]
    public void J7_Volumes_stay_within_0_and_10_and_are_saved_only_when_changed()
    {
        var scene = new MenuScene();
        scene.OpenOptions();
        Press(KeyCode.Return);
        Press(KeyCode.DownArrow);
        // Leaving a row without a change writes nothing.
        Assert.False(Saved);

        Press(KeyCode.Return);
        // Twelve steps overshoot, but the music volume and the channel volume stop at 1, which is
        // stored as 10.
        Press(KeyCode.RightArrow, 12);
        Assert.Equal(1f, scene.Sound.MusicVolume);
        Assert.Equal(1f, scene.Sound.MusicChannel.volume);
        Press(KeyCode.DownArrow);
        Assert.Equal(10, Storage.Instance.Settings.MusicVolume);

        Press(KeyCode.Return);
        Press(KeyCode.LeftArrow, 12);
        Assert.Equal(0f, scene.Sound.AmbientVolume);
        // Up also leaves an edited row and saves. After Restart, ambient is 0, music is 10 and the
        // untouched sound volume keeps its default of 9.
        Press(KeyCode.UpArrow);
        Restart();
        Assert.Equal(0, Storage.Instance.Settings.AmbientVolume);
        Assert.Equal(10, Storage.Instance.Settings.MusicVolume);
        Assert.Equal(9, Storage.Instance.Settings.SoundVolume);
    }

    [Fact]
    public void J7_Character_selector_moves_between_0_and_1_its_icons_follow_and_the_avatar_changes_on_close()
    {
        var scene = new MenuScene();
        OptionsMenuBehaviour options = scene.OpenOptions();
        // Row 3 is the character selector. Two Right presses stop at 1, the girl, and the icons
        // follow the value.
        Press(KeyCode.DownArrow, 3);
        Press(KeyCode.Return);
        Assert.False(options.CharacterSelectorIcon.activeSelf);
        Assert.True(options.CharacterIcon_Boy.enabled);
        Press(KeyCode.RightArrow, 2);
        Assert.True(options.CharacterIcon_Girl.enabled);
        Assert.False(options.CharacterIcon_Boy.enabled);

        Press(KeyCode.DownArrow);
        Assert.Equal(1, Storage.Instance.Settings.CharacterId);
        Assert.True(Saved);
        Assert.True(options.CharacterSelectorIcon.activeSelf);
        Assert.False(options.CharacterIcon_Girl.enabled);
        // The saved character reaches the menu avatar only when the options menu closes, on the
        // Return at row 5.
        Assert.False(scene.Cinematics.Skirt.activeSelf);

        Press(KeyCode.DownArrow);
        Press(KeyCode.Return);
        Assert.True(scene.Cinematics.Skirt.activeSelf);
    }

    [Fact]
    public void J7_Controller_opens_the_controls_screen_which_closes_on_press_and_enables_the_menu_again()
    {
        var scene = new MenuScene();
        scene.OpenOptions();
        MenuButtonsController menu = Object.FindObjectOfType<OptionsMenuBehaviour>().GetComponent<MenuButtonsController>();
        // Row 4 opens the controls screen and disables the options menu's buttons until that
        // screen closes.
        Press(KeyCode.DownArrow, 4);
        Press(KeyCode.Return);
        ControlsMenuBehaviour controls = Object.FindObjectOfType<ControlsMenuBehaviour>();
        Assert.NotNull(controls);
        Assert.False(menu.enabled);

        Press(KeyCode.Return);
        Assert.True(controls == null);
        Assert.True(menu.enabled);
        // Closing the controls screen leaves the options menu open, so time stays stopped.
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void J7_Up_wraps_to_Exit_which_fades_in_real_time_to_IntroCinematics_restoring_time()
    {
        var scene = new MenuScene();
        scene.OpenOptions();
        Press(KeyCode.UpArrow);
        // The exit fade runs even though timeScale is 0. The load comes between 0.5 and 1.1 s,
        // with time and audio restored.
        Press(KeyCode.Return);
        Host.Run(0.5f);
        Assert.Null(Host.LevelLoaded);
        Host.Run(0.6f);
        Assert.Equal("IntroCinematics", Host.LevelLoaded);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);

        FaderBehaviour fader = MenuScene.Fader();
        Host.Run(3);
        // With PausedMode set, a one-second fade-out has not finished after a single frame, so its
        // callback has not run.
        fader.PausedMode = true;
        bool faded = false;
        fader.FadeOut(1, () => faded = true);
        Host.Frame();
        Assert.False(faded);
    }
}
