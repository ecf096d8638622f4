/*
 * Activates a level checkpoint with this object's Music when the player enters, then disables its
 * collider so it fires once.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour 
{
	public Music Music;
	
	public CheckpointSubLevel[] SubLevelCheckpoints;
	
    public void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if(objectInRange.gameObject.CompareTag("Player"))
        {
			LevelManager.Instance.ActivateCheckpoint(Music);
			
			collider2D.enabled = false;
        }
    }
}
