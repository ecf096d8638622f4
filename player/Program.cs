// The start program: does what the Unity player does for the first scene (the logo scene) and no
// more. It builds the scene's objects in code, sets dataPath to a folder beside the program, and
// runs frames until Quit or a level is asked for. With the unpaid Steam stand-in Steamworks asks
// to quit in the first frame; the gameplay beyond that check runs in the tests.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        Host.DataPath = Path.Combine(AppContext.BaseDirectory, "Data");
        FirstScene.Build();
        do
        {
            Host.Frame();
        }
        while (!Host.QuitAsked && Host.LevelLoaded == null && Host.FrameCount < 100000);
        if (Host.QuitAsked)
        {
            Console.WriteLine("Quit asked after {0} frame(s).", Host.FrameCount);
        }
        else
        {
            Console.WriteLine("Level \"{0}\" asked for after {1} frame(s).", Host.LevelLoaded, Host.FrameCount);
        }
        return 0;
    }
}

/// <summary>The objects of the logo scene with the fields the inspector sets.</summary>
public static class FirstScene
{
    public static LogoSceneBehaviour Build()
    {
        new GameObject("Trace").AddComponent<Trace>();
        new GameObject("Storage").AddComponent<Storage>();
        new GameObject("Steamworks").AddComponent<Steamworks>();

        var fader = new GameObject("Fader");
        var sprite = new GameObject("FadeoutSprite");
        sprite.transform.parent = fader.transform;
        sprite.AddComponent<SpriteRenderer>();

        var caption = new GameObject("Caption").AddComponent<SpriteRenderer>();
        caption.color = new Color(1, 1, 1, 0);
        var logo = new GameObject("Logo").AddComponent<LogoSceneBehaviour>();
        logo.Fader = fader.AddComponent<FaderBehaviour>();
        logo.Caption = caption;
        logo.NextScene = "IntroCinematics";
        return logo;
    }
}
