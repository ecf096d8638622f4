/*
 * Calls the method named Command on Controller when a mouse click is released over this object.
 */
using UnityEngine;

public class ButtonBehaviour : MonoBehaviour {

	public GameObject Controller;
	public string Command;

	void OnMouseUpAsButton() {
		this.Controller.SendMessage(this.Command);
	}
}
