/*
 * Highlights a controls-menu button with a translucent black background and forwards select,
 * unselect and press to the Controller. Mouse hover and click drive the same overrides that other
 * code can call through the base type.
 */
using UnityEngine;

public class ControlsMenuButtonBehaviour : MenuButtonBehaviour
{
	private readonly Color NormalColor = new Color(0, 0, 0, 0);
	private readonly Color HighlightColor = new Color(0, 0, 0, 0.3f);

	private SpriteRenderer background;
	public ControlsMenuBehaviour Controller;

	// Use this for initialization
	void Start()
	{
		background = GetComponent<SpriteRenderer>();
		background.color = NormalColor;
		// Starts selected, so the controller hears of a selection before any input.
		Select();
	}

	void OnMouseEnter()
	{
		Select();
	}

	void OnMouseExit()
	{
		Unselect();
	}

	void OnMouseUpAsButton()
	{
		Click();
	}

	public override void Select()
	{
		background.color = HighlightColor;
		Controller.OnButtonSelected();
	}

	public override void Unselect()
	{
		background.color = NormalColor;
		Controller.OnButtonUnselected();
	}

	public override void Click()
	{
		Controller.OnButtonPressed();
	}
}
