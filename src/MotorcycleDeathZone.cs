using UnityEngine;

/// <summary>
/// Motorcycle death zone behaviour. If a motorcycle hits this area, it will be destroyed.
/// </summary>
public class MotorcycleDeathZone : MonoBehaviour
{
	/// <summary>
	/// True if the crash sound should be played when triggering this death zone.
	/// </summary>
	public bool PlaySound;

	/// <summary>
	/// Kills the motorcycle when it enters this area.
	/// </summary>
	/// <param name="objectInRange">Object in range.</param>
	private void OnTriggerEnter2D(Collider2D objectInRange)
	{
		if (objectInRange.gameObject.CompareTag("Motorcycle"))
		{
			LevelManager.Instance.KillMotorcycle();

			if (PlaySound)
				LevelManager.Instance.SoundSystem.PlayCrash();
		}
	}
}
