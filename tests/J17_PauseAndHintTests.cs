/*
 * Checks pausing through three routes: the options menu on Escape, the hint dialog, and the
 * overlay flag set through SteamBridge. Pausing sets InputController.IsPaused and a Time.timeScale
 * of 0, and resuming clears both. Hint triggers are placed in the current level and entered by
 * sending OnTriggerEnter2D with the character's collider; each entered trigger disables its own
 * collider. The hint dialog shows panels one at a time while Hint is held and keeps advancing
 * while paused. Without a current hint, or after a TriggerHintEnd, Hint plays the no-hint sound
 * instead.
 */
using UnityEngine;
using Xunit;

public class J17_PauseAndHintTests : EngineTest
{
    readonly GameScene scene;

    public J17_PauseAndHintTests()
    {
        scene = new GameScene();
        // One frame starts the scene before any test runs.
        Host.Frame();
    }

    HintDialog Dialog { get { return scene.HintDialog; } }

    T Trigger<T>() where T : MonoBehaviour
    {
        // The trigger object is named after its component type and gets a BoxCollider2D, so Enter
        // can check that the collider is disabled.
        GameObject trigger = GameScene.Node(typeof(T).Name, scene.CurrentLevel);
        trigger.AddComponent<BoxCollider2D>();
        return trigger.AddComponent<T>();
    }

    void Enter(MonoBehaviour trigger)
    {
        Host.Send(trigger.gameObject, "OnTriggerEnter2D", scene.Character.collider2D);
        Assert.False(trigger.collider2D.enabled);
    }

    [Fact]
    public void J17_Escape_opens_the_options_menu_over_the_game_until_it_closes()
    {
        scene.InputController.OptionsMenuPrefab = MenuScene.OptionsPrefab();
        Host.Press(KeyCode.Escape);
        Assert.True(InputController.IsPaused);
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(Object.FindObjectOfType<OptionsMenuBehaviour>());

        // Five presses down and then Return pick the menu entry that closes it and resumes the
        // game.
        MenuScene.Press(KeyCode.DownArrow, 5);
        MenuScene.Press(KeyCode.Return);
        Assert.Null(Object.FindObjectOfType<OptionsMenuBehaviour>());
        Assert.False(InputController.IsPaused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void J17_Hint_pauses_and_holding_it_in_real_time_shows_the_panels_by_their_order_up_to_three()
    {
        // Panel C carries the lowest order value, 1, and is the first panel to appear; A and B
        // follow.
        var hint = Trigger<TriggerCurrentHint>();
        hint.PanelOrderA = 2;
        hint.PanelOrderB = 3;
        hint.PanelOrderC = 1;
        Enter(hint);
        // Holding H when Hint is pressed makes the dialog show the keyboard sprite rather than the
        // controller one.
        Host.Key(KeyCode.H, true);
        Host.PressButton("Hint");
        Assert.True(Dialog.IsVisible && InputController.IsPaused);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Dialog.HintButtonKeyboardSprite.enabled);
        Assert.False(Dialog.HintButtonControllerSprite.enabled);
        Assert.False(Dialog.PanelA.enabled || Dialog.PanelB.enabled || Dialog.PanelC.enabled);

        Host.Button("Hint", true);
        // Time.timeScale is 0 from here on, yet holding Hint still advances the dialog. At 2 s the
        // second circle is lit and its sound plays, but no panel shows. By 3.1 s panel C appears
        // with the hint sound. By 9.3 s all panels are on, the button is hidden and the panel
        // state is 3.
        Host.Run(2f);
        Assert.False(Dialog.PanelC.enabled);
        Assert.True(Dialog.Button.SecondCircle.enabled);
        Assert.True(Dialog.Button.GetComponent<AudioSource>().isPlaying);
        Host.Run(1.1f);
        Assert.True(Dialog.PanelC.enabled);
        Assert.Same(Dialog.Button.SfxHint.Clip, Dialog.Button.GetComponent<AudioSource>().clip);
        Host.Run(6.2f);
        Assert.True(Dialog.PanelA.enabled && Dialog.PanelB.enabled);
        Assert.False(Dialog.Button.gameObject.activeSelf);
        Assert.Equal(3, Dialog.CurrentPanelState);

        Host.Button("Hint", false);
        Host.Press(KeyCode.Escape);
        Assert.False(Dialog.gameObject.activeSelf || InputController.IsPaused);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void J17_Hold_closes_the_hint_and_without_a_hint_or_after_TriggerHintEnd_the_no_hint_sound_plays()
    {
        AudioSource noHint = scene.SoundSystem.HintSource;
        // With no hint trigger entered, Hint only plays the no-hint sound on HintSource and does
        // not pause. The sound is stopped so its next start can be seen.
        Host.PressButton("Hint");
        Assert.True(noHint.isPlaying);
        Assert.Same(scene.SoundSystem.SfxNoHint.Clip, noHint.clip);
        Assert.False(InputController.IsPaused);
        noHint.Stop();

        Enter(Trigger<TriggerCurrentHint>());
        Host.PressButton("Hint");
        Assert.True(Dialog.IsVisible);
        Assert.False(Dialog.HintButtonKeyboardSprite.enabled);
        Assert.True(Dialog.HintButtonControllerSprite.enabled);
        // Pressing Hold while the dialog is open closes it and resumes at a time scale of 1.
        Host.PressButton("Hold");
        Assert.False(Dialog.IsVisible || InputController.IsPaused);
        Assert.Equal(1f, Time.timeScale);

        // After a TriggerHintEnd is entered, Hint no longer opens the dialog and falls back to the
        // no-hint sound.
        Enter(Trigger<TriggerHintEnd>());
        Host.PressButton("Hint");
        Assert.False(Dialog.IsVisible);
        Assert.True(noHint.isPlaying);
    }

    [Fact]
    public void J17_An_open_Steam_overlay_pauses_the_game_until_it_closes()
    {
        // Opening the overlay pauses both time and audio by the next frame, and closing it
        // restores both.
        SteamBridge.SteamBridgeSetOverlay(true);
        Host.Frame();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        SteamBridge.SteamBridgeSetOverlay(false);
        Host.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
    }
}
