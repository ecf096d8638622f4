/*
 * Kills a player or stunt double entering the trigger through MortalBehaviour. It also deactivates
 * projectiles and boxes three seconds later, if the matching flag is set.
 */
using System.Collections;
using UnityEngine;

public class DeathZone : MonoBehaviour
{
    public bool DestroyBoxes = true;
    public bool DestroyProjectiles = true;

    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        var collidingObject = objectInRange.gameObject;

        if (collidingObject.CompareTag(Constants.Player))
        {
            collidingObject.GetComponent<MortalBehaviour>().Kill();
        }
        else if (collidingObject.CompareTag(Constants.StuntDouble))
        {
            collidingObject.GetComponent<MortalBehaviour>().KillStuntDouble(null);
        }
        else if (DestroyProjectiles && collidingObject.CompareTag(Constants.Projectile) ||
            DestroyBoxes && collidingObject.CompareTag(Constants.Box))
        {
            // Since && binds tighter than ||, each flag only gates its own tag. The object is
            // deactivated, not destroyed.
            StartCoroutine(WaitAndDestroy(collidingObject));
        }
    }

    private IEnumerator WaitAndDestroy(GameObject objectToDestroy)
    {
        yield return new WaitForSeconds(3);
        objectToDestroy.SetActive(false);
    }
}
