/*
 * Registers itself as the reached sub-checkpoint when the player enters, then disables its trigger
 * so it fires once.
 */
using UnityEngine;

public class CheckpointSubLevel : MonoBehaviour 
{
    public void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if(objectInRange.gameObject.CompareTag("Player"))
        {
            LevelManager.Instance.ActivateSubCheckpoint(this);
			
			collider2D.enabled = false;
        }
    }	
}
