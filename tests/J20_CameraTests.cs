/*
 * Checks CameraMan following a target, CameraTrail reading settings and height from
 * CameraBreadcrumb markers in the current and next levels, and ShakeBehaviour. CameraMan moves
 * between Dolly, Freehand and Tracking modes as the target moves. It fades the scene's fadeout
 * sprite out with a completion callback and back in again. GetCameraSettings fills a passed-in
 * CameraSettings and returns the trail height through an out parameter.
 */
using UnityEngine;
using Xunit;

public class J20_CameraTests : EngineTest
{
    static CameraSettings Crumb(GameObject level, float x, float y, float lookAhead)
    {
        var crumb = GameScene.Node("Crumb", level, x, y).AddComponent<CameraBreadcrumb>();
        // Sets the look-ahead on the crumb's own settings and returns them so callers can change
        // more fields.
        crumb.CameraSettings.LookAheadOffset = lookAhead;
        return crumb.CameraSettings;
    }

    [Fact]
    public void J20_Camera_follows_the_target_along_the_trail_switching_modes_and_fades_out_and_in()
    {
        var scene = new GameScene();
        // Every level's crumb gets a look-ahead of 2. CameraSettings.Default later still reads 0,
        // so the crumbs do not share the default instance.
        foreach (GameObject level in scene.Levels) level.transform.FindChild("CameraCrumb").GetComponent<CameraBreadcrumb>().CameraSettings.LookAheadOffset = 2;
        Host.Frame();
        CameraMan camera = scene.CameraMan;
        Transform target = scene.LevelManager.StuntDouble.transform;
        // Hiding the character leaves the stunt double as the target the camera follows.
        scene.Character.gameObject.SetActive(false);
        target.position = new Vector3(5, 0, 0);
        // RunUntil waits, bounded by 1000, until the camera enters Dolly mode.
        Assert.True(Host.RunUntil(() => camera.Mode == CameraMode.Dolly, 1000));
        Host.Run(1);
        Assert.Equal(7.3f, camera.transform.position.x, 2);
        Assert.Equal(2f, camera.transform.position.y, 2);
        Assert.Equal(0f, CameraSettings.Default.LookAheadOffset);

        // Raising the target by 10 puts the camera in Freehand, near the target after 5 s; moving
        // the target back makes it Tracking within one frame.
        target.position = new Vector3(5, 10, 0);
        Host.Run(5);
        Assert.InRange(camera.transform.position.x, 5f, 5.1f);
        Assert.InRange(camera.transform.position.y, 9.8f, 10f);
        Assert.Equal(CameraMode.Freehand, camera.Mode);
        target.position = new Vector3(5, 0, 0);
        Host.Frame();
        Assert.Equal(CameraMode.Tracking, camera.Mode);

        bool faded = false;
        camera.FadeOut(() => faded = true);
        Host.Run(2);
        // Halfway through the fade, at 2 s, alpha is about 0.5 and the callback has not run; it
        // has run by 4.1 s.
        Assert.Equal(0.5f, scene.Fadeout.color.a, 1);
        Assert.False(faded);
        Host.Run(2.1f);
        Assert.True(faded);
        camera.FadeIn();
        Host.Run(5.1f);
        // Fading in ends fully transparent, with the sprite disabled.
        Assert.Equal(0f, scene.Fadeout.color.a);
        Assert.False(scene.Fadeout.enabled);
    }

    [Fact]
    public void J20_Camera_trail_takes_the_first_marker_left_the_last_right_blends_between_and_defaults_without_markers()
    {
        GameObject current = GameScene.Node("Current"), next = GameScene.Node("Next");
        current.SetActive(true);
        next.SetActive(true);
        Crumb(current, 10, 6, 4).UseLimits = false;
        Crumb(next, 0, 2, 0).Zoom = 8;
        Crumb(current, 20, 0, 1);
        var trail = new CameraTrail();
        var settings = new CameraSettings();
        // Wraps GetCameraSettings so each call returns the height and leaves the blended values in
        // settings.
        System.Func<float, float> y = x => { float height; trail.GetCameraSettings(x, settings, out height); return height; };
        // Before LoadTrail there are no markers, so the height is 0 and settings keep defaults
        // such as a MaxHorizontalLimit of 2.5.
        Assert.Equal(0f, y(3));
        Assert.Equal(2.5f, settings.MaxHorizontalLimit);

        // Markers from both levels are combined and ordered by x, whatever order they were added
        // in: next's at 0, then current's at 10 and 20.
        trail.LoadTrail(current, next);
        // Left of the first marker its values apply, so x -1 gives height 2 and zoom 8.
        Assert.Equal(2f, y(-1));
        Assert.Equal(8f, settings.Zoom);
        // x 5 is halfway from (0, 2) to (10, 6), so the height is 2 + 0.5 * 4 = 4. UseLimits comes
        // from the left marker and is true.
        Assert.Equal(4f, y(5));
        Assert.True(settings.UseLimits);
        // x 15 is halfway from (10, 6) to (20, 0), giving height 3 and look-ahead (4 + 1) / 2 =
        // 2.5. UseLimits is false, taken from the marker at 10.
        Assert.Equal(3f, y(15));
        Assert.Equal(2.5f, settings.LookAheadOffset);
        Assert.False(settings.UseLimits);
        // Right of the last marker its values hold: height 0 and look-ahead 1. Loading only next
        // leaves its single marker, so the height becomes 2.
        Assert.Equal(0f, y(25));
        Assert.Equal(1f, settings.LookAheadOffset);
        trail.LoadTrail(next, null);
        Assert.Equal(2f, y(25));
    }

    [Fact]
    public void J20_Shake_moves_within_its_intensity_for_its_time_and_returns_even_when_shaken_again()
    {
        var shaker = new GameObject("Rig").AddComponent<ShakeBehaviour>();
        Vector3 home = new Vector3(2, 3, -10);
        shaker.transform.position = home;
        shaker.Shake(0.3f);
        Host.Frame();
        // A shake of 0.3 moves the rig off home by a small amount but keeps z at -10.
        Assert.InRange(Vector3.Distance(home, shaker.transform.position), 0.001f, 0.7f);
        Assert.Equal(-10f, shaker.transform.position.z);
        // Shaking again mid-shake still returns the rig exactly home after 0.4 s.
        shaker.Shake(0.3f);
        Host.Run(0.2f);
        Host.Run(0.2f);
        Assert.Equal(home, shaker.transform.position);
    }
}
