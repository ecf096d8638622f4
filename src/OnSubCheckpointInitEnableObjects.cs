/*
 * Activates each ObjectsToEnable entry when LevelManager.Reload sends InitializeSubState on
 * respawn.
 */
using UnityEngine;

public class OnSubCheckpointInitEnableObjects : MonoBehaviour
{
	public GameObject[] ObjectsToEnable;

	private void InitializeSubState() 
	{
		foreach (GameObject objectToEnable in ObjectsToEnable) {
			objectToEnable.SetActive(true);
		}
	}
}
