/*
 * A moving body kills the player or the motorcycle it collides with. Its trigger kills a stunt
 * double whether or not it moves.
 */
using UnityEngine;

public class LethalCollisionBehaviour : MonoBehaviour 
{
	private Rigidbody2D myRigidbody;

	void Start () 
	{
		myRigidbody = rigidbody2D;
	}
	
	private void OnCollisionEnter2D(Collision2D objectInRange)
    {
        var source = objectInRange.gameObject;
		
		// A body at rest, with velocity exactly zero, is harmless on collision.
		if(myRigidbody.velocity != Vector2.zero)
		{
	        if(source.CompareTag("Player"))
	        {
	            source.GetComponent<MortalBehaviour>().Kill();
	            return;
	        }
	
	        if(source.CompareTag("Motorcycle"))
	        {
	            LevelManager.Instance.KillMotorcycle();
	            LevelManager.Instance.SoundSystem.PlayCrash();
	            return;
	        }
		}
    }
	
	private void OnTriggerEnter2D(Collider2D objectInRange)
	{
		if (objectInRange.CompareTag("StuntDouble"))
		{
			objectInRange.GetComponent<MortalBehaviour>().KillStuntDouble(null);
		    return;
		}
	}	
}
