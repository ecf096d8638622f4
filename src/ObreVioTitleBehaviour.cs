/*
 * Fades the title in, and five seconds after start fades it out and loads IntroCinematics from the
 * fade-out callback.
 */
using System.Collections;
using UnityEngine;

public class ObreVioTitleBehaviour : MonoBehaviour {
	public FaderBehaviour Fader;
	
	// Use this for initialization
	void Start () {
		Fader.FadeIn(3);
		StartCoroutine (WaitAndFadeout());
	}
	
	IEnumerator WaitAndFadeout() {
		yield return new WaitForSeconds(5);
		Fader.FadeOut(2, delegate{ Application.LoadLevel ("IntroCinematics"); });		
	}
}
