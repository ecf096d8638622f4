using UnityEngine;

/// <summary>
/// Activates or disables one or more objects when a specific entity (by default,
/// the player) comes close.
/// </summary>
public class TriggerObjectState : MonoBehaviour
{
    public GameObject[] Objects;

    public bool Active;

    public string Tag = "Player";

    public bool OnlyOnce = true;

    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag(Tag))
        {
            foreach (GameObject go in this.Objects)
            {
                go.SetActive(this.Active);
            }

            if (this.OnlyOnce)
            {
                collider2D.enabled = false;
            }
        }
    }
}
