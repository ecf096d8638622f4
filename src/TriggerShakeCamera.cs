/*
 * On any trigger entry, with no tag check, passes Duration to the level manager's camera shake,
 * optionally only once.
 */
using UnityEngine;

public class TriggerShakeCamera : MonoBehaviour 
{
    public bool OnlyOnce;
    public float  Duration = 0.3f;

    public void OnTriggerEnter2D (Collider2D objectInRange)
    {
        LevelManager.Instance.ShakeCamera (this.Duration);
        if (this.OnlyOnce)
        {
            this.collider2D.enabled = false;
        }
    }
}
