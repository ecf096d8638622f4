/*
 * Times how long the Hint button is held using real time, so the count goes on while the game is
 * paused, and shows progress by rotating two circle sprites. Once HoldingTime is exceeded, the
 * hint sound plays, OnHint is called and the progress restarts. The holding sound plays from this
 * object's AudioSource, which ignores listener pause, and stops once the button is no longer held.
 */
using UnityEngine;

public class HintButtonBehaviour : MonoBehaviour 
{
	public SpriteRenderer FirstCircle;
	public SpriteRenderer SecondCircle;

	public SoundEffect SfxHolding;
    public SoundEffect SfxHint;
    public SoundEffect SfxNoHint;

	public float HoldingTime = 3.0f;

	public delegate void OnHintCallback();
	public OnHintCallback OnHint;

	private Transform myTransform;
	public Transform Transform
	{
		get
		{
			return myTransform;
		}
	}

	private AudioSource Source;

	private bool buttonPressed;
	private bool buttonStillPressed;
	
	private float timePressed;
	
	private float previousTimeSinceStartup;
	private float pauseModeDeltaTime;

	void Awake()
	{
		myTransform = transform;

		previousTimeSinceStartup = Time.realtimeSinceStartup;

		Source = GetComponent<AudioSource>();
		Source.ignoreListenerPause = true;
	}
	
	void Update () 
	{
		float currentTimeSinceStartup = Time.realtimeSinceStartup;
		// Uses realtimeSinceStartup instead of Time.deltaTime, so a timeScale of zero does not
		// freeze the hold.
		pauseModeDeltaTime = currentTimeSinceStartup - previousTimeSinceStartup;
		previousTimeSinceStartup = currentTimeSinceStartup;

		if (Input.GetButtonDown("Hint"))
		{
			buttonPressed = true;
			Reset();
		}
		
		if (Input.GetButtonUp("Hint"))
		{
			buttonPressed = false;
			Reset();
		}


		if (buttonPressed && Input.GetButton("Hint"))
		{
			if (!Source.isPlaying)
			{
				LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxHolding);
			}
				
			timePressed += pauseModeDeltaTime;
			float percents = timePressed / HoldingTime;
			
			if (percents > 1.0f)
			{
				LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxHint);
				
				OnHint();
				
				Reset();
			}
			else if (percents > 0.5f)
			{
				FirstCircle.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 180.0f);
				SecondCircle.enabled = true;
				// For example, with HoldingTime 3 and 2.25 s held, percents is 0.75 and the second
				// circle turns to 270 degrees.
				SecondCircle.transform.rotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Lerp(0.0f, 360.0f, percents));
			}
			else
			{
				SecondCircle.enabled = false;
				FirstCircle.transform.rotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Lerp(0.0f, 360.0f, percents));
			}
		}
		else
		{
			if (Source.isPlaying)
			{
				Source.Stop();
			}
		}
	}
		
	void Reset()
	{
		SecondCircle.enabled = false;
		FirstCircle.transform.rotation = Quaternion.identity;
		SecondCircle.transform.rotation = Quaternion.identity;
		
		// Restarting the clock here keeps time spent hidden out of the next frame's delta, since
		// Update does not run while the object is inactive.
		previousTimeSinceStartup = Time.realtimeSinceStartup;
		
		timePressed = 0.0f;
	}
	
	public void Show()
	{
		Reset();
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
