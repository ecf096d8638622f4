/*
 * Particles tagged "Particle" entering the crack trigger each count as one acid drop.
 */
using UnityEngine;

public class SolidBoxCrackBehaviour : MonoBehaviour {
	public SolidBoxBehaviour ParentSolidBox;
	
	public void OnTriggerEnter2D(Collider2D objectInRange) {
		if(objectInRange.gameObject.CompareTag("Particle"))
		{
			ParentSolidBox.DropAcid();
		}
	}
}
