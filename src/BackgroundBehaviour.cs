/*
 * Holds the background trail and places the background and its child signs along it. Awake
 * publishes the Instance that signs query for trail heights. Start collects the signs, so Reload
 * needs Start to have run and ReloadTrail to have loaded a trail.
 */
using UnityEngine;

public class BackgroundBehaviour : MonoBehaviour
{
    public Vector2 Offset;

    private BackgroundSignBehaviour[] allSigns;

    public static BackgroundBehaviour Instance;

    private BackgroundTrail trail = new BackgroundTrail();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        allSigns = transform.GetComponentsInChildren<BackgroundSignBehaviour>();
    }

    public void Reload(float targetX)
    {
        // Signs go back under their original parent first, so they move with the background.
        // Initialize then detaches them and snaps them to the trail.
        foreach (BackgroundSignBehaviour sign in allSigns) sign.Reset();
        transform.position = new Vector3(targetX, trail.GetY(targetX) + Offset.y, transform.position.z);
        foreach (BackgroundSignBehaviour sign in allSigns) sign.Initialize();
    }

    public void ReloadTrail(GameObject currentLevel, GameObject nextLevel)
    {
        trail.LoadTrail(currentLevel, nextLevel);
    }

    public float GetTrailY(float x)
    {
        return trail.GetY(x);
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        trail.DrawTrail();
    }
}
