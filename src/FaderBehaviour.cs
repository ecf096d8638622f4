/*
 * Fades the screen by changing the alpha of a black child sprite named FadeoutSprite. FadeOut
 * raises alpha from 0 to 1 over the given time and then calls the stored callback. FadeIn lowers
 * alpha from 1 to 0 and then hides the sprite. Update advances whichever fade is running, and
 * FadeOut wins if both flags are set.
 */
using UnityEngine;

public class FaderBehaviour : MonoBehaviour 
{
	public delegate void OnFadingCompletedCallback();

	public OnFadingCompletedCallback OnFadingCompleted;

	public bool PausedMode = false;

	//================
	SpriteRenderer fadingSprite;

	bool fadingOut;
	bool fadingIn;

	float fadingTime = 3.0f;
	float fadingFactor;

	float previousTimeSinceStartup;
	/// <summary>
	/// While PausedMode is on, Update measures the real time between frames here. Time.deltaTime
	/// follows the time scale and is zero when the game is paused.
	/// </summary>
	float pauseModeDeltaTime;

	//======================
	private SpriteRenderer FadingSprite 
	{
		get 
		{
			if (fadingSprite == null) 
			{
				fadingSprite = transform.FindChild("FadeoutSprite").GetComponent<SpriteRenderer>();
			}

			return fadingSprite;
		}
	}

	private float DeltaTime
	{
		get { return PausedMode ? pauseModeDeltaTime : Time.deltaTime; }
	}
	//====================

	void Awake()
	{
		previousTimeSinceStartup = Time.realtimeSinceStartup;
	}

	void Update()
	{
		if (PausedMode)
		{
			float currentTimeSinceStartup = Time.realtimeSinceStartup;
			pauseModeDeltaTime = currentTimeSinceStartup - previousTimeSinceStartup;
			previousTimeSinceStartup = currentTimeSinceStartup;
		}
		else
		{
			previousTimeSinceStartup = Time.realtimeSinceStartup;
		}

		if (fadingOut) 
		{
			// Clamp01 makes the exact comparison below reachable. With fadingTime 2 and 0.02
			// second frames, alpha grows by 0.01 per frame and the fade finishes after about 100
			// frames.
			fadingFactor = Mathf.Clamp01(fadingFactor + DeltaTime / fadingTime);
			FadingSprite.color = new Color(0, 0, 0, fadingFactor);

			if (fadingFactor == 1)
			{
				Trace.Log(TracingOptions.Camera, "Fade out complete.");

				fadingOut = false;

				OnFadingCompleted();
			}
		}
		else if (fadingIn) 
		{
			fadingFactor = Mathf.Clamp01(fadingFactor - DeltaTime / fadingTime);
			FadingSprite.color = new Color(0, 0, 0, fadingFactor);

			if (fadingFactor == 0)
			{
				Trace.Log(TracingOptions.Camera, "Fade in complete.");

				fadingIn = false;

				fadingSprite.renderer.enabled = false;
			}
		}
	}

	//======================

	public void FadeOut(float fadingTime, OnFadingCompletedCallback onFadingCompleted)
	{
		// The callback is invoked directly when the fade ends, so it must not be null.
		OnFadingCompleted = onFadingCompleted;
		this.fadingTime = fadingTime;

		Trace.Log(TracingOptions.Camera, "Fade out started.");

		fadingFactor = 0;

		FadingSprite.renderer.enabled = true;
		FadingSprite.color = new Color(0, 0, 0, 0);

		fadingOut = true;
	}

	public void FadeIn(float fadingTime)
	{
		this.fadingTime = fadingTime;

		Trace.Log(TracingOptions.Camera, "Fade in started.");

		fadingFactor = 1;

		FadingSprite.renderer.enabled = true;
		FadingSprite.color = new Color(0, 0, 0, 1);

		fadingIn = true;
	}

}
