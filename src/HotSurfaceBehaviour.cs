/*
 * Switches a hazard between on and off phases with a fixed-step timer, playing an animation at
 * each switch and stopping or starting the boiling sound. While its trigger is enabled, touching
 * it kills the player or a stunt double.
 */
using UnityEngine;

public class HotSurfaceBehaviour : MonoBehaviour 
{
	public float IntervalOn = 2;
	public float IntervalOff = 4;	
	public float CurrentTime;
	
	public bool isOn = true;
	
	private AudioSource Source;
	public SoundEffect SfxBoiling;
	
	void Awake() 
	{
		Source = GetComponent<AudioSource>();
	}
	
	private void Start()
	{
		// A surface that starts off gets its collider, smoke emission and flame alpha turned off,
		// so the first off phase looks right before any animation plays.
		if (!isOn)
		{			
			collider2D.enabled = false;
			transform.FindChild("Smoke").GetComponent<ParticleSystem>().enableEmission = false;
			SpriteRenderer[] flames = transform.FindChild("Flames").GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer flame in flames)
			{
				Color color = flame.color;
				color.a = 0;
				flame.color = color;
			}
		}
	}
	
	private void FixedUpdate()
	{
		CurrentTime += Time.fixedDeltaTime;
		
		// The timer resets at each switch, so each phase runs just past its own interval.
		if (isOn && CurrentTime > IntervalOn)
		{
			animation.Play("HotSurfaceOff");
			CurrentTime = 0;
			isOn = false;
			
			if (Source != null && Source.isPlaying)
				Source.Stop();
		}
		
		if (!isOn && CurrentTime > IntervalOff)
		{
			animation.Play("HotSurfaceOn");
			CurrentTime = 0;
			isOn = true;
			
			// Boiling only plays when an AudioSource exists on this object.
			if (Source != null)
				LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxBoiling);
		}
	}
	
	void OnTriggerEnter2D(Collider2D objectInRange)
	{
		var collidedObject = objectInRange.gameObject;
			
		if(collidedObject.CompareTag("Player"))
		{
			collidedObject.GetComponent<MortalBehaviour>().Kill();
			return;
		}
		
		if(collidedObject.CompareTag("StuntDouble"))
		{
			collidedObject.GetComponent<MortalBehaviour>().KillStuntDouble(null);
			return;
		}
	}	
}
