using UnityEngine;

/// <summary>
/// A bug was introduced that allowed the player to proceed before credits had time to show up.
/// If Old Woman was running away, the next area was triggered and the player would just have to go towards
/// the credits.
/// THIS IS A HACK WORKAROUND the problem until the game breaking bug is fixed.
/// </summary>
public class OrdealCreditsFadeOut : MonoBehaviour
{
	/// <summary>
	/// Determines if the player has reached this point and has not triggered credits yet.
	/// </summary>
	/// <param name="objectInRange"></param>
	private void OnTriggerEnter2D(Collider2D objectInRange)
	{
		if (objectInRange.gameObject.CompareTag("Player"))
		{
			LevelManager.Instance.FadeOutTheEnd();
			collider2D.enabled = false;
		}
	}
}
