/*
 * At wake-up, replaces the 2D rigidbody's computed rotational inertia with a fixed value.
 */
using UnityEngine;

public class InertiaOverride : MonoBehaviour 
{
#region Public Fields
	public float Inertia = 1f;
#endregion
#region Unity Interface
	void Awake () 
	{
		this.rigidbody2D.inertia = this.Inertia;			
	}
#endregion
}
