/*
 * Checks the quality toggles and on-screen readouts. QualitySettingsMonitor, reached through
 * InputController, shows and hides the mist, the vignette and the FPS counter on number keys.
 * HUDFPS, HUDPhysicsTimeStep, Temp and ParticleSpriteBehaviour are each built on a bare object,
 * run for a set time and have their output read. Hud adds a GUIText before the component unless
 * withText is false.
 */
using UnityEngine;
using Xunit;

public class J18_QualityAndHudTests : EngineTest
{
    static T Hud<T>(string name, bool withText = true) where T : MonoBehaviour
    {
        var go = new GameObject(name);
        if (withText) go.AddComponent<GUIText>();
        return go.AddComponent<T>();
    }

    [Fact]
    public void J18_Keys_1_2_and_0_toggle_the_mist_the_vignette_and_the_FPS_counter()
    {
        var scene = new GameScene();
        var monitor = new GameObject("QualitySettings").AddComponent<QualitySettingsMonitor>();
        GameObject mist = new GameObject("Mist"), vignette = new GameObject("Vignette");
        mist.AddComponent<SpriteRenderer>();
        mist.AddComponent<MistProjectionBehaviour>();
        vignette.AddComponent<GUITexture>();
        vignette.transform.position = new Vector3(3, 4, 0);
        vignette.AddComponent<Vignette>();
        monitor.MistProjection = mist;
        monitor.Vignette = vignette;
        monitor.FpsCounter = Hud<HUDFPS>("FPS").gameObject;
        scene.InputController.QualitySettings = monitor;
        // Adding MistProjectionBehaviour and Vignette already sets up their objects. The mist
        // sprite goes to the Foreground layer at order 20, and the vignette moves to the origin
        // with an inset covering the whole screen.
        Assert.Equal("Foreground", mist.GetComponent<SpriteRenderer>().sortingLayerName);
        Assert.Equal(20, mist.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(Vector3.zero, vignette.transform.position);
        Assert.Equal(new Rect(0, 0, Screen.width, Screen.height), vignette.GetComponent<GUITexture>().pixelInset);

        Host.Run(0.6f);
        // After 0.6 s the counter reads 50.00 FPS, the rate for a 0.02 s frame as in the first
        // theory case.
        Assert.Equal("50.00 FPS", monitor.FpsCounter.GetComponent<GUIText>().text);
        Host.Press(KeyCode.Alpha1);
        Host.Press(KeyCode.Alpha2);
        // Keys 1, 2 and 0 each toggle one object: one press hides it, and a second press of 0
        // shows the FPS counter again.
        Host.Press(KeyCode.Alpha0);
        Assert.False(mist.activeSelf || vignette.activeSelf || monitor.FpsCounter.activeSelf);
        Host.Press(KeyCode.Alpha0);
        Assert.True(monitor.FpsCounter.activeSelf);
    }

    [Theory]
    [InlineData(0.02f, "50.00 FPS", "green")]
    [InlineData(0.05f, "20.00 FPS", "yellow")]
    [InlineData(0.2f, "5.00 FPS", "red")]
    public void J18_HUDFPS_shows_the_mean_frame_rate_of_each_interval_coloured_by_speed(float frameTime, string text, string colour)
    {
        Host.FrameTime = frameTime;
        // The frame count covers about 1.2 s: 60 frames at 0.02, 24 at 0.05 and 6 at 0.2. The
        // expected text is 1 / frameTime even with timeScale at 0.5, so the counter ignores time
        // scaling.
        Time.timeScale = 0.5f;
        var fps = Hud<HUDFPS>("FPS");
        Host.Frames(Mathf.RoundToInt(1.2f / frameTime));
        Assert.Equal(text, fps.guiText.text);
        // Colour bands: 50 FPS is green, 20 is yellow and 5 is red.
        Assert.Equal(colour == "red" ? Color.red : colour == "yellow" ? Color.yellow : Color.green, fps.guiText.material.color);
    }

    [Fact]
    public void J18_Physics_readouts_particle_sorting_and_HUDFPS_without_GUIText_disabled()
    {
        var fps = Hud<HUDFPS>("FPS", false);
        var step = Hud<HUDPhysicsTimeStep>("Step");
        var temp = Hud<Temp>("Temp");
        // Two kinematic bodies 3 apart with x speeds 2 and 4 supply Temp's V1, V2 and D values.
        temp.Ob1 = new GameObject("A").AddComponent<Rigidbody2D>();
        temp.Ob2 = new GameObject("B").AddComponent<Rigidbody2D>();
        temp.Ob2.transform.position = new Vector3(3, 0, 0);
        temp.Ob1.isKinematic = temp.Ob2.isKinematic = true;
        temp.Ob1.velocity = new Vector2(2, 0);
        temp.Ob2.velocity = new Vector2(4, 0);
        var particles = new GameObject("Particles").AddComponent<ParticleSystem>();
        particles.gameObject.AddComponent<Renderer>();
        particles.gameObject.AddComponent<ParticleSpriteBehaviour>().SortingOrder = 7;

        // The readouts are still empty at 0.4 s and filled by 0.6 s, so their first update falls
        // between those times.
        Host.Run(0.4f);
        Assert.Equal("", temp.guiText.text);
        Host.Run(0.2f);
        Assert.Equal("0.02 FixedDeltaTime, 20.00 DeltaTime", step.guiText.text);
        Assert.Equal("V1: 2\nV2: 4\nD: 3", temp.guiText.text);
        Assert.Equal("Background", particles.renderer.sortingLayerName);
        Assert.Equal(7, particles.renderer.sortingOrder);
        // HUDFPS created without a GUIText has disabled itself.
        Assert.False(fps.enabled);
    }
}
