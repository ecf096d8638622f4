/*
 * Checks the title: with a menu fader, the sprite is half faded at 1.5 s and again at 6 s, and
 * IntroCinematics loads only after 7 s.
 */
using UnityEngine;
using Xunit;

public class J2_TitleTests : EngineTest
{
    [Fact]
    public void J2_Title_fades_in_waits_5_s_then_fades_out_over_2_s_to_IntroCinematics()
    {
        var title = new GameObject("Title").AddComponent<ObreVioTitleBehaviour>();
        title.Fader = MenuScene.Fader();
        SpriteRenderer fade = MenuScene.FadeSprite(title.Fader);

        Host.Run(1.5f);
        Assert.InRange(fade.color.a, 0.45f, 0.55f);
        Host.Run(4.5f);
        Assert.InRange(fade.color.a, 0.45f, 0.55f);
        Assert.Null(Host.LevelLoaded);
        Host.Run(1.1f);
        Assert.Equal("IntroCinematics", Host.LevelLoaded);
    }
}
