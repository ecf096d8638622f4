using UnityEngine;

/// <summary>
/// When the player hits this trigger, the umbrella ride sequence is over and
/// the camera follow the player again.
/// </summary>
public class TriggerEndUmbrellaRide : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.gameObject.CompareTag("StuntDouble"))
        {
            LevelManager.Instance.EndUmbrellaRide();
        }
    }
}
