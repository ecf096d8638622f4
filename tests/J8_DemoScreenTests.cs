/*
 * Checks the demo screen. Once started, it shows a countdown digit per second, then hides the
 * counter and opens the store overlay. When the overlay closes, it fades to "IntroCinematics".
 * Escape skips ahead to the same fade before the countdown ends.
 */
using UnityEngine;
using Xunit;

public class J8_DemoScreenTests : EngineTest
{
    DemoScreenBehaviour Build()
    {
        // The paid flag is set before the Steamworks object is added, and one frame is run so the
        // demo screen starts before any timing is measured.
        SteamBridge.SteamBridgeSetPaid(true);
        new GameObject("Steamworks").AddComponent<Steamworks>();
        var demo = new GameObject("Demo").AddComponent<DemoScreenBehaviour>();
        demo.Fader = MenuScene.Fader();
        demo.Counter = MenuScene.Make<SpriteRenderer>("Counter");
        demo.Digits = new[] { Host.Asset<Sprite>("1"), Host.Asset<Sprite>("2"), Host.Asset<Sprite>("3") };
        Host.Frame();
        return demo;
    }

    [Fact]
    public void J8_Demo_screen_counts_down_opens_the_store_and_fades_to_the_intro_when_the_overlay_closes()
    {
        DemoScreenBehaviour demo = Build();
        Host.Run(0.5f);
        // The digits are used from the last index down: index 2 at 0.5 s, 1 at 1.5 s and 0 at 2.5
        // s.
        Assert.Same(demo.Digits[2], demo.Counter.sprite);
        Host.Run(1);
        Assert.Same(demo.Digits[1], demo.Counter.sprite);
        Host.Run(1);
        Assert.Same(demo.Digits[0], demo.Counter.sprite);
        Assert.False(Steamworks.Instance.IsOverlayActive);

        Host.Run(1);
        Assert.False(demo.Counter.enabled);
        Assert.True(Steamworks.Instance.IsOverlayActive);
        Assert.Null(Host.LevelLoaded);

        // Closing the overlay starts the fade, and the load follows about a second later.
        SteamBridge.SteamBridgeSetOverlay(false);
        Host.Run(1.1f);
        Assert.Equal("IntroCinematics", Host.LevelLoaded);
    }

    [Fact]
    public void J8_Escape_fades_to_the_intro_before_the_countdown_ends()
    {
        DemoScreenBehaviour demo = Build();
        Host.Press(KeyCode.Escape);
        Host.Run(1.1f);
        Assert.Equal("IntroCinematics", Host.LevelLoaded);
        // Loading the intro leaves the demo screen destroyed.
        Assert.True(demo == null);
    }
}
