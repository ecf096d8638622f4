using UnityEngine;

/// <summary>
/// Behaviour for the mist projection.
/// </summary>
public class MistProjectionBehaviour : MonoBehaviour
{
	private void Awake()
	{
		renderer.sortingLayerName = "Foreground";
		renderer.sortingOrder = 20;
	}
	
	private void Update()
	{
	}
}
