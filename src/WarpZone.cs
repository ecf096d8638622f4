/*
 * Loads the WarpZone scene when a collider tagged Motorcycle enters this trigger.
 */
using UnityEngine;

public class WarpZone : MonoBehaviour {
	void OnTriggerEnter2D(Collider2D objectInRange) {
		if( objectInRange.gameObject.CompareTag("Motorcycle") ){
			Application.LoadLevel ("WarpZone");
		}
	}
}
