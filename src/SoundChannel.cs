/*
 * Drives one looping ambient source with randomised loudness. After each timed period it picks a
 * new random target volume, or, by ChanceToMute and only while playing, a silent period. It eases
 * the current volume toward the target each frame. SoundSystem calls UpdateVolume every frame with
 * the ambient level, which scales the result and starts or stops the source.
 */
using UnityEngine;

public class SoundChannel : MonoBehaviour {
	public bool Mute;
	
	public float VolumeMin;
	public float VolumeMax;
	
	public float VolumeOnPeriodMin;
	public float VolumeOnPeriodMax;
	
	public float MutePeriodMin;
	public float MutePeriodMax;
	
	public float ChanceToMute;
	
	public float VolumeSpeed;
	
	public float targetVolume;
	public float currentVolume;
	
	float targetPeriod;
	float currentPeriod;

    AudioSource myAudioSource;

	void Awake() {
		myAudioSource = GetComponent<AudioSource>();
		// Without a mute chance targetPeriod stays 0, so the first update picks a target right
		// away.
		if(ChanceToMute > 0)
		{
			currentPeriod = 0;
			targetPeriod = Random.Range(VolumeOnPeriodMin, VolumeOnPeriodMax);
		}
	}
	
	public void UpdateVolume(float ambientVolume)
	{
		bool isPlaying = myAudioSource.isPlaying;
        if (Mute || ambientVolume <= 0.05f)
		{
			if(isPlaying)
			{
				myAudioSource.Stop();
			}
			return;
		}

		currentPeriod += Time.deltaTime;
		
		if(currentPeriod > targetPeriod)
		{
			var wasMuted = false;
			
			if(ChanceToMute > 0 && isPlaying)
			{
				if(Random.Range(0f, 1f) < ChanceToMute)
				{
					wasMuted = true;
					currentPeriod = 0;
					targetPeriod = Random.Range(MutePeriodMin, MutePeriodMax);						
					targetVolume = 0;
				}
			}
			
			if(!wasMuted)
			{
				currentPeriod = 0;
				targetPeriod = Random.Range(VolumeOnPeriodMin, VolumeOnPeriodMax);	
				targetVolume = Random.Range(VolumeMin, VolumeMax);			
			}
		}
		
		// SmoothStep with a small t moves a fraction of the gap per frame. VolumeSpeed 2 at 0.016
		// s gives t 0.032, which moves about 0.3 percent of the gap.
		currentVolume = Mathf.SmoothStep (currentVolume, targetVolume, VolumeSpeed*Time.deltaTime);

        myAudioSource.volume = currentVolume*ambientVolume;
        if (myAudioSource.volume > 0)
		{
			if(!isPlaying)
			{
				myAudioSource.Play();
			}
		}
		else
		{
            if (isPlaying)
			{
				myAudioSource.Stop();
			}
		}
	}
}
