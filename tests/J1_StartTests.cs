/*
 * Checks the logo scene built by FirstScene. Without the paid flag it asks to quit on the first
 * frame. With it, the fader sprite and caption run a timed sequence before IntroCinematics loads.
 */
using UnityEngine;
using Xunit;

public class J1_StartTests : EngineTest
{
    [Fact]
    public void J1_Start_unpaid_quits_in_the_first_frame()
    {
        FirstScene.Build();
        Host.Frame();
        Assert.True(Host.QuitAsked);
    }

    [Fact]
    public void J1_Start_paid_fades_in_shows_the_caption_then_fades_out_to_the_next_scene()
    {
        SteamBridge.SteamBridgeSetPaid(true);
        LogoSceneBehaviour logo = FirstScene.Build();
        SpriteRenderer fade = logo.Fader.transform.FindChild("FadeoutSprite").GetComponent<SpriteRenderer>();

        // Fade alpha is near 0.5 at 1.5 s, near 0 at 2.9 s while the caption is almost opaque, and
        // near 0.5 again at 4.0 s. The next level loads only after 5.1 s.
        Host.Run(1.5f);
        Assert.False(Host.QuitAsked);
        Assert.InRange(fade.color.a, 0.4f, 0.6f);
        Assert.Equal(0f, logo.Caption.color.a);

        Host.Run(1.4f);
        Assert.InRange(logo.Caption.color.a, 0.8f, 1f);
        Assert.InRange(fade.color.a, 0f, 0.05f);

        Host.Run(1.1f);
        Assert.InRange(fade.color.a, 0.4f, 0.6f);
        Assert.Null(Host.LevelLoaded);

        Host.Run(1.1f);
        Assert.Equal("IntroCinematics", Host.LevelLoaded);
    }
}
