/*
 * Tells the player's CharacterBehaviour when its collider enters or leaves this trigger, through
 * EnterFlatZone and ExitFlatZone; other tags are ignored.
 */
using UnityEngine;

public class FlatZone : MonoBehaviour
{
	void OnTriggerEnter2D(Collider2D objectInRange)
	{
		if (objectInRange.CompareTag(Constants.Player))
		{
			objectInRange.GetComponent<CharacterBehaviour>().EnterFlatZone();
		}		
	}

	void OnTriggerExit2D(Collider2D objectInRange)
	{
		if (objectInRange.CompareTag(Constants.Player))
		{
			objectInRange.GetComponent<CharacterBehaviour>().ExitFlatZone();
		}
	}
}
