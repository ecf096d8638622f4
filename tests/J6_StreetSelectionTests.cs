/*
 * Checks the street selection screen. Open sets the highest level reached before the menu scene is
 * built and then opens selection. Only levels up to MaxLevelReached + 1 are unlocked: they are
 * white with their collider on. The arrow keys move focus between the on-screen buttons, and
 * Return presses the focused one, which steps the shown level and wraps. Accept on an open level
 * saves it as CurrentLevel and fades to "Main". Accept on a locked level plays a failure sound.
 */
using UnityEngine;
using Xunit;

public class J6_StreetSelectionTests : EngineTest
{
    static MenuScene Open(int maxLevelReached)
    {
        // This must be set before the scene is built, since the test expects the lock state to be
        // read from it.
        Storage.Instance.Settings.MaxLevelReached = maxLevelReached;
        var scene = new MenuScene();
        scene.OpenSelection();
        return scene;
    }

    /// <summary>
    /// After one second of camera movement, the camera's x divided by 10 and rounded gives the
    /// shown level's index.
    /// </summary>
    static int LevelShown(MenuScene scene)
    {
        Host.Run(1);
        return Mathf.RoundToInt(scene.Camera.position.x / 10);
    }

    [Fact]
    public void J6_Street_selection_steps_to_an_open_level_and_Accept_saves_it_and_fades_to_Main()
    {
        MenuScene scene = Open(1);
        MenuScene.Press(KeyCode.RightArrow, 3);
        MenuScene.Press(KeyCode.Return, 2);
        MenuScene.Press(KeyCode.LeftArrow, 2);
        MenuScene.Press(KeyCode.Return);
        Host.Run(1.1f);
        Assert.Equal("Main", Host.LevelLoaded);
        Restart();
        // Restart reloads the file, so the accepted level 1 was saved.
        Assert.Equal(1, Storage.Instance.Settings.CurrentLevel);
    }

    [Fact]
    public void J6_Levels_past_MaxLevelReached_plus_one_are_locked_arrows_wrap_and_locked_Accept_fails()
    {
        MenuScene scene = Open(1);
        SelectionController selection = scene.Selection;
        for (int i = 0; i < 5; i++)
        {
            // With MaxLevelReached 1, indices 0 to 2 are open (1 + 1 = 2 is the last one), and
            // indices 3 and 4 are dark and cannot be clicked.
            Assert.Equal(i < 3, scene.Levels[i].collider2D.enabled);
            Assert.Equal(i < 3 ? Color.white : new Color(.1f, .1f, .1f), scene.Levels[i].GetComponentsInChildren<SpriteRenderer>()[0].color);
        }

        MenuScene.Press(KeyCode.LeftArrow);
        Assert.Equal(Color.white, selection.LeftArrow.GetComponent<SpriteRenderer>().color);
        // Pressing the left arrow button from level 0 wraps to the last of the five levels, index
        // 4. Pressing it again shows 3.
        MenuScene.Press(KeyCode.Return);
        Assert.Equal(4, LevelShown(scene));
        MenuScene.Press(KeyCode.Return);
        Assert.Equal(3, LevelShown(scene));

        MenuScene.Press(KeyCode.RightArrow);
        Assert.Equal(Color.white, selection.AcceptButton.SecondarySprite.color);
        Assert.Equal(Color.gray, selection.LeftArrow.SecondarySprite.color);
        // Level 3 is locked, so Accept plays the failure clip, loads nothing and leaves
        // CurrentLevel at 0.
        MenuScene.Press(KeyCode.Return);
        Assert.Same(selection.ButtonFailure.Clip, selection.Source.clip);
        Host.Run(1.1f);
        Assert.Null(Host.LevelLoaded);
        Assert.Equal(0, Storage.Instance.Settings.CurrentLevel);

        MenuScene.Press(KeyCode.RightArrow, 3);
        Assert.Equal(Color.white, selection.RightArrow.SecondarySprite.color);
        // Pressing the right arrow button twice from level 3 goes to 4 and then wraps to 0.
        MenuScene.Press(KeyCode.Return, 2);
        Assert.Equal(0, LevelShown(scene));
    }

    [Fact]
    public void J6_Accept_on_the_intro_replays_it_and_Cancel_returns_to_the_main_menu()
    {
        MenuScene scene = Open(0);
        // Cancel restores the main menu and re-enables its controller. Button 1 reopens selection.
        scene.Selection.CancelButton.SendMessage("OnMouseUpAsButton");
        Host.Frame();
        Assert.True(scene.Cinematics.MainMenu.activeSelf);
        Assert.False(scene.Cinematics.StreetSelectionMenu.activeSelf);
        Assert.True(scene.Controller.enabled);

        scene.Buttons[1].SendMessage("OnMouseUpAsButton");
        Host.Frame();
        Assert.True(scene.Cinematics.StreetSelectionMenu.activeSelf);
        MenuScene.Press(KeyCode.RightArrow);
        // Accepting level 0 hides the menu and replays the intro. The first hit shows again at 6.1
        // s.
        MenuScene.Press(KeyCode.Return);
        Assert.False(scene.Cinematics.Menu.activeSelf);
        Assert.True(scene.Cinematics.MainMenu.activeSelf);
        Assert.False(scene.Controller.enabled);
        Host.Run(6.1f);
        Assert.Equal("ManFirstHit", Host.PlayingClip(scene.Cinematics.Man.animation));
    }
}
