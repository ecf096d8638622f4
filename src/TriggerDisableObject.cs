using UnityEngine;

/// <summary>
/// Disable a game object when the player comes close to some location.
/// </summary>
public class TriggerDisableObject : MonoBehaviour
{
    public GameObject TargetGameObject;

    public string Tag = "Player";

    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag(this.Tag))
        {
            TargetGameObject.SetActive(false);
        }
    }
}
