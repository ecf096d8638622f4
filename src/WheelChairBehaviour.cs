/*
 * Seating events swap the wheel and rider objects and release the wheel to physics; each physics
 * step then sets the torque from the wheel's mass.
 */
using UnityEngine;

public class WheelChairBehaviour : MonoBehaviour {

	public Rigidbody2D ChairRigidbody;
	public Rigidbody2D WheelRigidbody;
	public TorqueController CarTorque;
	public GameObject ManSeating;
	public GameObject ManSeated;
	public GameObject FullWheel;
	public GameObject PartialWheel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	public void FixedUpdate () {
		// A wheel mass of exactly 3 makes the chair body dynamic and sets the torque to 10; any
		// other mass gives 10000.
		if (WheelRigidbody.mass == 3){
			ChairRigidbody.isKinematic = false;
			CarTorque.Torque = 10f;
		} 	
		else {
			CarTorque.Torque = 10000f;
		}
	}

	public void OnSeatingStarted() {
		FullWheel.SetActive(false);
		PartialWheel.SetActive(true);
	}


	public void OnSeatingEnded() {
		ManSeating.SetActive(false);
		ManSeated.SetActive(true);
		// Lets physics move the wheel once the rider is seated.
		WheelRigidbody.isKinematic = false;
		name = "WheelChair";
		LevelManager.Instance.SoundSystem.TurnOnWheelchair();
	}
}
