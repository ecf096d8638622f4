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

    static FieldInfo Field(object target, string name) => target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);

    protected static void Set(object target, string field, object value) => Field(target, field).SetValue(target, value);

    protected static T Get<T>(object target, string field) => (T)Field(target, field).GetValue(target);

    protected static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);

    /// <summary>LevelManager.Instance with the camera's shaker and a sound system, disabled: Start would build a level.</summary>
    protected static LevelManager Manager()
    {
        var camera = new GameObject("Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        var manager = new GameObject("LevelManager").AddComponent<LevelManager>();
        manager.enabled = false;
        Set(manager, "shaker", camera.AddComponent<ShakeBehaviour>());
        var sound = new GameObject("SoundSystem");
        sound.AddComponent<AudioSource>();
        manager.SoundSystem = sound.AddComponent<SoundSystem>();
        manager.SoundSystem.enabled = false;
        return manager;
    }

    /// <summary>The character as Reload leaves it: awake (it looks for its sensors and trail), not run.</summary>
    protected static CharacterBehaviour Character(LevelManager manager)
    {
        Rigidbody2D body = Body("Player");
        body.gameObject.SetActive(false);
        foreach (string sensor in "FootSensor HeadSensor HipSensor".Split()) Child(body, sensor).AddComponent<Sensor>();
        Child(Child(body, "Armature").transform, "Trail").AddComponent<ParticleSystem>();
        var character = body.gameObject.AddComponent<CharacterBehaviour>();
        character.enabled = false;
        body.gameObject.SetActive(true);
        Set(manager, "characterBehaviour", character);
        Set(manager, "defaultGameObject", body.gameObject);
        Set(manager, "defaultTransform", body.transform);
        return character;
    }

    protected static ShakeBehaviour Shaker => Camera.main.GetComponent<ShakeBehaviour>();

    protected static SoundEffect Sound(string clip) => new SoundEffect { Clip = Host.Asset<AudioClip>(clip) };

    protected static void SteamPaid()
    {
        SteamBridge.SteamBridgeSetPaid(true);
        new GameObject("Steamworks").AddComponent<Steamworks>();
    }
}
