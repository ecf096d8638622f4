/*
 * Relays both seating callbacks unchanged to the assigned wheelchair controller.
 */
using UnityEngine;

public class SittingOnChairBehaviour : MonoBehaviour {
	public WheelChairBehaviour Controller;
	
	void OnSeatingStarted()
	{
		Controller.OnSeatingStarted ();
	}
	
	void OnSeatingEnded()
	{
		Controller.OnSeatingEnded ();
	}
}
