/*
 * Jitters this object around a saved rest position for Duration seconds, keeping z, then snaps
 * back. Calling Shake during a shake only resets the remaining time, so the first rest position is
 * kept.
 */
using UnityEngine;

public class ShakeBehaviour : MonoBehaviour {
	public float Intensity = .7f;
	public float Duration;
	
	private bool shaking;
	
	private Vector3 originalPosition;
	
	// Update is called once per frame
	void Update() {
		if (shaking) {
			if (Duration > 0) {
				var shake = Random.insideUnitSphere * Intensity;
				shake += originalPosition;
				shake.z = originalPosition.z;
				transform.position = shake;
				Duration -= Time.deltaTime;
			}
			else {
				shaking = false;
				Duration = 0;
				transform.position = originalPosition;
				
			}
		}
	}

	public void Shake(float duration) {
		if (!shaking)
			originalPosition = transform.position;
		this.Duration = duration;
		shaking = true;
	}
}
