/*
 * Each time a player-tagged collider enters, schedules the target object for destruction after
 * DelayInSeconds.
 */
using UnityEngine;

public class TriggerDestroyObject : MonoBehaviour
{
    public GameObject TargetObject;

    public float DelayInSeconds;

    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.tag == "Player")
        {
            Destroy(this.TargetObject, this.DelayInSeconds);
        }
    }
}
