/*
 * Each time the player enters, overwrites the linked TorqueController's Torque with this trigger's
 * value.
 */
using UnityEngine;

public class TriggerTorque : MonoBehaviour 
{
	#region Public Fields
	public TorqueController	Controller;
	public float Torque = 1000f;
	#endregion
	private void OnTriggerEnter2D (Collider2D objectInRange)
	{
		if (objectInRange.gameObject.CompareTag ("Player"))
		{
			this.Controller.Torque = this.Torque;
		}
	}
}
