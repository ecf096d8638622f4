/*
 * When an object with the Arrow's name hits it, the shark scene plays. The camera shakes, the
 * arrow is hidden and replaced by a box under the same parent, and shark, swimmer and sound play.
 * A blocker is enabled and an achievement is unlocked.
 */
using UnityEngine;

public class SharkBehaviour : MonoBehaviour {
	public Transform Arrow;
	public GameObject BoxPrefab;
	public Animation SwimmerAnimmation;
	public Animation SharkAnimation;
	public GameObject BoxInvisibleBlocker;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnCollisionEnter2D (Collision2D collisionInfo) {
		var other = collisionInfo.gameObject;
		if (other.name == Arrow.name) {
			Trace.Log(TracingOptions.Puzzle, "Shark logic!");
			var shaker = Camera.main.GetComponent<ShakeBehaviour>();
			shaker.Intensity = .3f;
			shaker.Shake(.3f);
			other.SetActive(false);
			var box = (GameObject) Instantiate (BoxPrefab, other.transform.position, Quaternion.identity);
			box.transform.parent = Arrow.parent;
			SharkAnimation.gameObject.SetActive(true);
			SharkAnimation.Play();
			SwimmerAnimmation.Play("Swimmer");
			SwimmerAnimmation.PlayQueued("SwimmerWaving");
			GetComponent<AudioSource>().Play();
			BoxInvisibleBlocker.SetActive(true);
			Steamworks.Instance.UnlockAchievement(Achievement.Shark);
			// Disabling its own collider makes this run only once.
			collider2D.enabled = false;
		}
	}
}
