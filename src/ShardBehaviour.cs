/*
 * Activates its object and sets its 2D body velocity to Speed.
 */
using UnityEngine;

public class ShardBehaviour : MonoBehaviour {
	public Vector2 Speed;
	
	public void Launch() {
		this.gameObject.SetActive(true);
		rigidbody2D.velocity = Speed;
	}
}
