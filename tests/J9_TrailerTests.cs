/*
 * Checks the trailer scene. A kinematic body is moved while the camera follows its x and keeps its
 * z at -10. ShowCaption and HideCaption fade the caption's alpha over the given number of seconds.
 */
using UnityEngine;
using Xunit;

public class J9_TrailerTests : EngineTest
{
    [Fact]
    public void J9_Trailer_body_moves_at_CameraSpeed_the_camera_follows_and_the_caption_fades_in_and_out()
    {
        var body = MenuScene.Make<Rigidbody2D>("Trailer");
        body.isKinematic = true;
        var trailer = body.gameObject.AddComponent<TrailerSceneBehaviour>();
        trailer.Caption = MenuScene.Make<GUIText>("Caption");
        var camera = MenuScene.Make<TrailerCamera>("Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.Target = body.transform;

        Host.Run(2);
        // After 2 s the body is at about x -2, so it moves left at about one unit per second.
        Assert.InRange(body.position.x, -2.02f, -1.98f);
        Assert.InRange(camera.transform.position.x, body.position.x - 0.03f, body.position.x + 0.03f);
        Assert.Equal(-10f, camera.transform.position.z);

        // Nothing in the scripts calls these (PlayCaptions only waits): the trailer's maker does.
        trailer.ShowCaption(1, "Caption");
        // Halfway through a one-second fade the alpha is about 0.5, and it reaches 1 after the
        // full second.
        Host.Run(0.5f);
        Assert.InRange(trailer.Caption.color.a, 0.45f, 0.55f);
        Host.Run(0.6f);
        Assert.Equal(1f, trailer.Caption.color.a);
        trailer.HideCaption(1);
        Host.Run(1.1f);
        // Hiding fades only the alpha to 0 and leaves the caption text in place.
        Assert.Equal(0f, trailer.Caption.color.a);
        Assert.Equal("Caption", trailer.Caption.text);
    }
}
