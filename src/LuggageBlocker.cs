/*
 * Turns the Block collider on while at least two Box-tagged colliders are inside this trigger, and
 * off when the count drops below two.
 */
using UnityEngine;

public class LuggageBlocker : MonoBehaviour {
	public BoxCollider2D Block;
	private int numberOfLuggagesInside;
	
	void OnTriggerEnter2D(Collider2D objectInRange) {
		GameObject collidedObject = objectInRange.gameObject;
		if (collidedObject.CompareTag("Box")) {
			// Each Box collider entering counts once, and exiting undoes it, so two boxes inside
			// enable the block and one leaving disables it.
			this.numberOfLuggagesInside++;
			
			if (this.numberOfLuggagesInside >= 2) {
				this.Block.enabled = true;
			}
		}
	}
	
	void OnTriggerExit2D(Collider2D objectInRange) {
		GameObject collidedObject = objectInRange.gameObject;
		if (collidedObject.CompareTag("Box")) {
			this.numberOfLuggagesInside--;
			
			if (this.numberOfLuggagesInside < 2) {
				this.Block.enabled = false;
			}
		}
	}
}
