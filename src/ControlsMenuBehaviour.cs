/*
 * Closes a controls menu when its button is pressed: any OnMenuClosed subscriber is notified
 * first, then the menu object is destroyed, and select and unselect events do nothing.
 */
using UnityEngine;

public class ControlsMenuBehaviour : MonoBehaviour {
	private void Start() {
	}
	
	public void SetSoundSystem(SoundSystem soundSystem) {
		gameObject.GetComponent<MenuButtonsController>().SoundSystem = soundSystem;
	}
	
	public void OnButtonSelected() {
	}
	
	public void OnButtonUnselected() {
	}
	
	public void OnButtonPressed() {
		if (this.OnMenuClosed != null) {
			this.OnMenuClosed();
		}
		
		GameObject.Destroy(gameObject);
	}
	
	public delegate void OnMenuClosedCallback();
	
	public OnMenuClosedCallback OnMenuClosed;
}
