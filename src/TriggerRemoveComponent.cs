/*
 * Disables a component, looked up by its type name, on any collider with the configured tag that
 * enters the trigger.
 */
using UnityEngine;

public class TriggerRemoveComponent : MonoBehaviour 
{
	#region Public Fields
	public string Tag = "Box";
	public string Component = "ComponentName";
	#endregion
	#region MonoBehaviour Callback Methods
	public void OnTriggerEnter2D (Collider2D objectInRange)
	{
		if (objectInRange.CompareTag (Tag))
		{
			(objectInRange.GetComponent (Component) as MonoBehaviour).enabled = false;
		}
	}
	#endregion
}
