using UnityEngine;

/// <summary>
/// Options menu - button behaviour.
/// </summary>
public class OptionsButtonBehaviour : MenuButtonBehaviour
{
	/// <summary>
	/// A reference to the options menu behaviour.
	/// </summary>
	public OptionsMenuBehaviour Controller;

	/// <summary>
	/// Identifies the button.
	/// </summary>
	public OptionsMenuButton ButtonId;

	/// <summary>
	/// If true, the highlight effect for this button is always enabled when the menu is loaded.
	/// </summary>
	public bool IsDefault;

	/// <summary>
	/// Normal color.
	/// </summary>
	private readonly Color NormalColor = new Color(0, 0, 0, 0);

	/// <summary>
	/// Highlight color.
	/// </summary>
	private readonly Color HighlightColor = new Color(0, 0, 0, 0.3f);

	/// <summary>
	/// Background of the button.
	/// </summary>
	private SpriteRenderer background;

	private void Start()
	{
		background = GetComponent<SpriteRenderer>();
		background.color = NormalColor;

		if (IsDefault) Select();
	}
	
	private void OnMouseEnter()
	{
		Select();
	}
	
	private void OnMouseExit()
	{
		Unselect();
	}
	
	private void OnMouseUpAsButton()
	{
		Click();
	}

	/// <summary>
	/// Selects the gameobject that is attached to this script.
	/// </summary>
	public override void Select()
	{
		background = GetComponent<SpriteRenderer>();
		background.color = HighlightColor;

		Controller.OnButtonSelected(ButtonId);
	}

	/// <summary>
	/// Unselects the gameobject that is attached to this script.
	/// </summary>
	public override void Unselect()
	{
		background.color = NormalColor;
		
		Controller.OnButtonUnselected(ButtonId);
	}

	/// <summary>
	/// Triggers the click event on this gameobject.
	/// </summary>
	public override void Click()
	{
		Controller.OnButtonPressed(ButtonId);
	}
}
