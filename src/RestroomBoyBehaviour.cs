/*
 * Start and Update are both empty, so this component does nothing at runtime.
 */
using UnityEngine;

public class RestroomBoyBehaviour : MonoBehaviour 
{
	private void Start ()
	{
		
	}
	
	void Update () 
	{

	}		
}
