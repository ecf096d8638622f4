/*
 * Notifies objects with the configured tag when they enter or leave this trigger. It sends
 * OnAreaEnter and OnAreaExit messages, and the receivers may leave them unhandled.
 */
using UnityEngine;

public class AreaOfEffectBehaviour : MonoBehaviour
{
    public string Tag = "Player";

    private void OnTriggerEnter2D(Collider2D objectInRange)
    {
        GameObject go = objectInRange.gameObject;
        if (go.CompareTag(Tag))
        {
            Trace.Log(TracingOptions.Misc, "AoE: {0}", go.name);
            // DontRequireReceiver lets objects without an OnAreaEnter method ignore the message
            // instead of raising an error.
            go.SendMessage("OnAreaEnter", SendMessageOptions.DontRequireReceiver);
        }
    }

    private void OnTriggerExit2D(Collider2D objectInRange)
    {
        GameObject go = objectInRange.gameObject;
        if (go.CompareTag(Tag))
        {
            go.SendMessage("OnAreaExit", SendMessageOptions.DontRequireReceiver);
        }
    }
}
