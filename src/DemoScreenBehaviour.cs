/*
 * Runs the demo end screen: it fades in, counts down through the digit sprites, then opens the
 * store page through Steamworks. Escape or pad button 7 fades back to the intro scene. The intro
 * also loads once the overlay closes after having been seen open.
 */
using System.Collections;
using UnityEngine;

public class DemoScreenBehaviour : MonoBehaviour
{
	public FaderBehaviour Fader;
	public SpriteRenderer Counter;
	public Sprite[] Digits;

	private bool hasSeenOverlay = false;

	void Start()
	{
		Fader.FadeIn(3);
		StartCoroutine(WaitAndCountdown());
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.JoystickButton7))
		{
			Fader.FadeOut(1f, () => Application.LoadLevel("IntroCinematics"));
		}

		var active = Steamworks.Instance.IsOverlayActive;
		if (!hasSeenOverlay && active)
		{
			hasSeenOverlay = true;
		}
		if (hasSeenOverlay && !active)
		{
			Fader.FadeOut(1f, () => Application.LoadLevel("IntroCinematics"));
			hasSeenOverlay = false;
		}
	}

	IEnumerator WaitAndFadeout()
	{
		yield return new WaitForSeconds(5);
		Fader.FadeOut(2, () => Application.LoadLevel("IntroCinematics"));
	}

	IEnumerator WaitAndCountdown()
	{
		// Shows the digits from last to first, one second each.
		for (var i = Digits.Length - 1; i >= 0; i--)
		{
			Counter.sprite = Digits[i];
			yield return new WaitForSeconds(1);
		}
		Counter.enabled = false;
		Steamworks.Instance.OpenStorePage();
	}
}
