/*
 * Deactivates each ObjectsToDisable entry when LevelManager.Reload sends InitializeSubState.
 */
using UnityEngine;

public class OnSubCheckpointInitDisableObjects : MonoBehaviour
{
	public GameObject[] ObjectsToDisable;

	private void InitializeSubState() 
	{
		foreach (GameObject wall in ObjectsToDisable) {
			wall.SetActive(false);
		}
	}
}
