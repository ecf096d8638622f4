/*
 * Checks BackgroundBehaviour, which places the background at the height of a trail of
 * BackgroundBreadcrumb markers plus its Offset. Its signs move with parallax against the camera
 * and wrap around to stay in view. They tilt within their Tilt angle and hide board and pole
 * together. Other tests check GetTrailY alone, BackgroundColorManager blending the camera
 * background to random colours and holding each, and ForegroundElementBehaviour moving its element
 * while a tagged collider stays in its sensor.
 */
using UnityEngine;
using Xunit;

public class J21_BackgroundTests : EngineTest
{
    [Fact]
    public void J21_Background_sits_at_the_trail_height_plus_its_offset_and_its_signs_move_with_parallax()
    {
        var scene = new GameScene();
        // Level 1's background marker is raised to y 5 and the background offset set to 2 before
        // the first frame lays the background out.
        scene.Levels[1].transform.FindChild("BackgroundCrumb").localPosition = new Vector3(0, 5, 0);
        scene.Background.Offset = new Vector2(0, 2);
        Transform sign = GameScene.Node("Sign", scene.Background.gameObject, 3, 0.5f).transform;
        SpriteRenderer board = sign.gameObject.AddComponent<SpriteRenderer>(), pole = GameScene.Node("Pole", sign.gameObject).AddComponent<SpriteRenderer>();
        sign.gameObject.AddComponent<BackgroundSignBehaviour>().Tilt = 10;
        Host.Frame();
        Assert.Equal(new Vector3(1, 3.2f, 0), scene.Background.transform.position);
        Assert.Equal(2.3f, sign.position.y, 2);

        // With CameraMan disabled, the camera moves only where the test puts it.
        scene.CameraMan.enabled = false;
        Transform camera = scene.CameraMan.transform;
        float x = sign.position.x;
        camera.position += new Vector3(2, 0, 0);
        Host.Frame();
        // Moving the camera by 2 moves the sign by 1, half the camera's move, and the sign's y
        // follows 1.5 + 0.2 times its new x.
        Assert.Equal(x + 1, sign.position.x, 4);
        Assert.Equal(1.5f + 0.2f * (x + 1), sign.position.y, 4);

        int hidden = 0;
        for (int i = 0; i < 100; i++)
        {
            // Each jump of 40 leaves the sign 9 to the right of the camera, so it wraps rather
            // than falling behind. Board and pole are always shown or hidden together.
            camera.position += new Vector3(40, 0, 0);
            Host.Frame();
            Assert.Equal(camera.position.x + 9, sign.position.x, 3);
            Assert.Equal(board.enabled, pole.enabled);
            if (!board.enabled) hidden++;
            float tilt = sign.rotation.eulerAngles.z;
            // Euler z lies in [0, 360), so a tilt within 10 degrees either way reads as at most 10
            // or at least 350.
            Assert.True(tilt <= 10.001f || tilt >= 349.999f);
        }
        // Between 1 and 25 of the 100 placements hide the sign.
        Assert.InRange(hidden, 1, 25);
        // Moving back by 40 wraps the sign to 9 left of the camera.
        camera.position -= new Vector3(40, 0, 0);
        Host.Frame();
        Assert.Equal(camera.position.x - 9, sign.position.x, 3);
    }

    [Fact]
    public void J21_Background_trail_height_takes_the_first_marker_left_the_last_right_and_interpolates_between()
    {
        var background = new GameObject("Background").AddComponent<BackgroundBehaviour>();
        var level = new GameObject("Level");
        // With no markers loaded, the trail height is 0.
        Assert.Equal(0f, background.GetTrailY(5));
        GameScene.Node("A", level, 4, 3).AddComponent<BackgroundBreadcrumb>();
        // ReloadTrail has to run again after markers are added. With a single marker at y 3, every
        // x gives 3.
        background.ReloadTrail(level, null);
        Assert.Equal(3f, background.GetTrailY(9));
        GameScene.Node("B", level, 8, 7).AddComponent<BackgroundBreadcrumb>();
        GameScene.Node("C", level, 0, 1).AddComponent<BackgroundBreadcrumb>();
        // Markers are added out of order, B before C, yet are read sorted by x: C (0, 1), A (4,
        // 3), B (8, 7).
        background.ReloadTrail(level, null);
        Assert.Equal(1f, background.GetTrailY(-2));
        // x 2 lies halfway from C to A, giving 1 + 0.5 * 2 = 2. x 6 lies halfway from A to B,
        // giving 3 + 0.5 * 4 = 5. Beyond B the height stays 7.
        Assert.Equal(2f, background.GetTrailY(2));
        Assert.Equal(5f, background.GetTrailY(6));
        Assert.Equal(7f, background.GetTrailY(9));
    }

    [Fact]
    public void J21_BackgroundColorManager_blends_to_a_random_colour_then_holds_it()
    {
        var camera = new GameObject("Camera").AddComponent<Camera>();
        var manager = new GameObject("Colors").AddComponent<BackgroundColorManager>();
        manager.MainCamera = camera;
        manager.Colors = new[] { Color.black, new Color(0.5f, 0.5f, 0.5f) };
        manager.TransitionTime = manager.ColorTime = 1;
        Host.Frame();
        // After one frame a transition toward a chosen colour is already under way.
        Assert.True(manager.IsTransitioning);
        Assert.Equal(new Color(0.6875f, 0.6875f, 0.6875f), camera.backgroundColor);
        // After the 1 s transition, the colour is one of Colors and is held for the 1 s ColorTime
        // before a new transition starts.
        Host.Run(1.02f);
        Assert.False(manager.IsTransitioning);
        Color held = camera.backgroundColor;
        Assert.Contains(manager.CurrentColor, manager.Colors);
        Host.Run(0.9f);
        Assert.Equal(held, camera.backgroundColor);
        Host.Run(0.2f);
        Assert.True(manager.IsTransitioning);
    }

    [Fact]
    public void J21_Foreground_element_slides_against_the_player_inside_its_sensor()
    {
        // The sensor is centred at x 10 and is 4 wide, so it spans x 8 to 12.
        GameObject sensor = GameScene.Node("Sensor", null, 10, 0);
        sensor.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
        var foreground = sensor.AddComponent<ForegroundElementBehaviour>();
        foreground.Element = new GameObject("Element").transform;
        foreground.Element.position = new Vector3(0, 2, 5);
        sensor.SetActive(true);
        Host.Frame();
        foreach (string tag in new[] { "Player", "Box" })
        {
            // A Player at x 9 and a Box at x 11 each put the element at (15, 2, 0), with its z
            // dropped from 5 to 0.
            Host.Send(sensor, "OnTriggerStay2D", GameScene.Node(tag, null, tag == "Box" ? 11 : 9, 0, tag).AddComponent<BoxCollider2D>());
            Assert.Equal(new Vector3(15, 2, 0), foreground.Element.position);
        }
    }
}
