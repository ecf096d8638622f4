// Test support: the few level pieces that zone, trigger and puzzle scripts reach, and trigger messages.
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public abstract class LevelPieceTest : EngineTest
{
    /// <summary>An object with a trigger collider and the script, its fields set before it wakes.</summary>
    protected static T Trigger<T>(Action<T> set = null) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.AddComponent<BoxCollider2D>();
        T script = go.AddComponent<T>();
        set?.Invoke(script);
        go.SetActive(true);
        return script;
    }

    protected static Rigidbody2D Body(string tag, string name = "Body")
    {
        var go = new GameObject(name) { tag = tag };
        go.AddComponent<BoxCollider2D>();
        return go.AddComponent<Rigidbody2D>();
    }

    protected static GameObject Child(Component parent, string name)
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>Sent as the engine does: only while the trigger's collider is enabled.</summary>
    protected static void Touch(Component trigger, Component other, string message = "OnTriggerEnter2D")
    {
        if (trigger.collider2D.enabled) Host.Send(trigger.gameObject, message, other.collider2D);
    }

    /// <summary>Reads a private field, to observe a result that no public member shows.</summary>
    protected static T Get<T>(object target, string field) => (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

    protected static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);

    /// <summary>The gameplay scene after its first frame, where LevelManager.Start joined the level manager, the character,
    /// the stunt double and the camera's shaker.</summary>
    protected static GameScene Started()
    {
        var scene = new GameScene();
        Host.Frame();
        return scene;
    }

    protected static ShakeBehaviour Shaker => Camera.main.GetComponent<ShakeBehaviour>();

    protected static SoundEffect Sound(string clip) => new SoundEffect { Clip = Host.Asset<AudioClip>(clip) };
}
