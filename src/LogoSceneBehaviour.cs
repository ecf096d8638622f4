/*
 * Plays the logo scene. The screen fades in over 3 seconds while a coroutine waits 2 seconds,
 * fades the caption in over 1 second, waits 1 more second, then starts a 2-second screen fade-out
 * that loads NextScene while the caption fades out over 2 seconds. Update drives the caption alpha
 * from the fadingOut and fadingIn flags that ShowCaption and HideCaption set.
 */
using UnityEngine;
using System.Collections;

public class LogoSceneBehaviour : MonoBehaviour {

	public FaderBehaviour Fader;
	/// <summary>
	/// Shared by the screen fade-in and both caption fades; each ShowCaption or HideCaption call
	/// overwrites it.
	/// </summary>
	private float fadingTime = 3.0f;
	
	public string NextScene;

	public SpriteRenderer Caption;

	private bool fadingOut;
	private bool fadingIn;
	private float fadingFactor;

	void Start() {
		Screen.showCursor = false;
		Fader.FadeIn(fadingTime);        

		StartCoroutine(WaitAndFadeout());
	}

	void Update() {
		if (this.fadingOut) {
			// The fadingOut flag raises alpha by deltaTime/fadingTime each frame, so the caption
			// appears. Clamp01 makes it reach exactly 1, which lets the equality check end the
			// fade.
			this.fadingFactor = Mathf.Clamp01(this.fadingFactor + Time.deltaTime/this.fadingTime);
			this.Caption.color = new Color(1,1,1,this.fadingFactor);

			if (this.fadingFactor == 1.0f) {
				Trace.Log (TracingOptions.Misc, "Fade out complete.");
			   	this.fadingOut = false;
			}
		} else if (this.fadingIn) {
			// The fadingIn flag lowers alpha toward exactly 0, so the caption disappears.
			this.fadingFactor = Mathf.Clamp01(this.fadingFactor - Time.deltaTime/this.fadingTime);
			this.Caption.color = new Color(1,1,1,this.fadingFactor);
			
			if (this.fadingFactor == 0.0f) {
				Trace.Log (TracingOptions.Misc, "Fade in complete for caption.");
			   	this.fadingIn = false;
			}
		}
	}
	
	private IEnumerator WaitAndFadeout() {
		yield return new WaitForSeconds(2);
        if (Caption != null) {
			this.ShowCaption(1);
		}
		yield return new WaitForSeconds(1);
		
		Fader.FadeOut(2.0f, () => 
		{
			Application.LoadLevel(NextScene);
		});

		if (Caption != null) {
			this.HideCaption(2);
		}
	}



	public void ShowCaption(float fadingTime){ 
		this.fadingTime = fadingTime;
		Trace.Log (TracingOptions.Misc, "Fade out started for caption.");
		this.fadingFactor = 0.0f;
		this.Caption.color = new Color(1,1,1,0.0f);
		this.fadingOut = true;
	}

	public void HideCaption(float fadingTime){ 
		this.fadingTime = fadingTime;
		Trace.Log (TracingOptions.Misc, "Fade in started for caption.");
		this.fadingFactor = 1.0f;
		this.Caption.color = new Color(1,1,1,1.0f);
		this.fadingIn = true;
	}
}
