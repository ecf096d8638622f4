/*
 * Gives Box-tagged objects inside this trigger the rough physics material and switches them back
 * to smooth when they leave.
 */
using UnityEngine;

public class LuggageTextureLogic : MonoBehaviour {
	public PhysicsMaterial2D SmoothMaterial;
	public PhysicsMaterial2D RoughMaterial;
	
	void OnTriggerEnter2D(Collider2D objectInRange) {
		GameObject collidedObject = objectInRange.gameObject;
		if (collidedObject.CompareTag("Box")) {
				// The material is set on the entering object's main collider2D, which may differ
				// from the collider that touched the trigger.
				collidedObject.collider2D.sharedMaterial = this.RoughMaterial;		
		}
	}
	
	void OnTriggerExit2D(Collider2D objectInRange) {
		GameObject collidedObject = objectInRange.gameObject;
		if (collidedObject.CompareTag("Box")) {
			collidedObject.collider2D.sharedMaterial = this.SmoothMaterial;		
		}
	}
}
