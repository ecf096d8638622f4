/*
 * Moves a poison cloud along x at Speed, with its height taken from the background trail. It kills
 * by poison once it comes within 10.5 units of the active target horizontally.
 */
using UnityEngine;

public class GasCloudBehaviour : MonoBehaviour 
{
	public const float MaxDistance = 16.0f;
	public const float KillDistance = 10.5f;

	Transform target;
	Transform myTransform;
	
	AudioSource myAudioSource;

	public float Speed;

	public bool EnforceMaxDistance;

	void Awake()
	{
		myTransform = transform;
		myAudioSource = GetComponent<AudioSource>();
	}

	void FixedUpdate()
	{
		float selfX = myTransform.position.x + Speed * Time.fixedDeltaTime;
		float targetX = LevelManager.Instance.ActiveTarget.position.x;

		if (EnforceMaxDistance)
		{
			float minActiveTargetX = targetX - MaxDistance;

			if (selfX < minActiveTargetX)
			{
				// With the default 0.02 second step, t is 0.16, so SmoothStep pulls the cloud
				// about 7 percent of the gap towards the 16 unit limit on each step.
				selfX = Mathf.SmoothStep(selfX, minActiveTargetX, 8.0f * Time.fixedDeltaTime);
			}
		}
		
		if (Mathf.Abs(selfX - targetX) < KillDistance)
		{
			LevelManager.Instance.KillByPoison();
		}
		
		myAudioSource.volume = Mathf.SmoothStep(myAudioSource.volume, 1.0f, 5.0f * Time.fixedDeltaTime);

		myTransform.position = new Vector3(selfX, BackgroundBehaviour.Instance.GetTrailY(selfX));
	}
}
