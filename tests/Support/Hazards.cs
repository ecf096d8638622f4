// Test support for the hazard and ride jobs (J24 to J28).
using System;
using UnityEngine;

public static class Hazards
{
    public static GameObject StuntDouble => LevelManager.Instance.StuntDouble.gameObject;

    public static bool Unlocked(Achievement achievement) => SteamBridge.SteamBridgeIsUnlocked((int)achievement);

    // A live object named T at (x, y) with a box collider and script T, its sounds filled and setup run before it wakes.
    public static T Script<T>(Action<T> setup = null, float x = 0, float y = 0, string tag = "Untagged") where T : MonoBehaviour
    {
        GameObject go = GameScene.Node(typeof(T).Name, null, x, y, tag);
        go.AddComponent<BoxCollider2D>();
        T script = GameScene.Fill(go.AddComponent<T>());
        if (setup != null) setup(script);
        go.SetActive(true);
        return script;
    }

    public static Collider2D Body(string name, string tag = "Untagged", float x = 0, float y = 0)
    {
        GameObject go = GameScene.Node(name, null, x, y, tag);
        go.AddComponent<Rigidbody2D>();
        go.SetActive(true);
        return go.AddComponent<BoxCollider2D>();
    }

    // The trigger message (OnTriggerEnter2D unless told) the engine sends when other touches the zone, while its collider is enabled.
    public static void Enter(Component zone, Component other, string message = "OnTriggerEnter2D")
    {
        if (zone.collider2D.enabled) Host.Send(zone.gameObject, message, other.GetComponent<Collider2D>());
    }

    public static void Collide(Component body, GameObject other, float contactY = 0)
    {
        Host.Send(body.gameObject, "OnCollisionEnter2D", Host.Collision(other, Host.Contact(new Vector2(0, contactY), Vector2.up)));
    }
}
