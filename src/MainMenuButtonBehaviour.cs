using UnityEngine;

/// <summary>
/// Main menu button behaviour.
/// </summary>
public class MainMenuButtonBehaviour : MenuButtonBehaviour
{
	/// <summary>
	/// A reference to the cinematics scene behaviour.
	/// </summary>
	public CinematicsSceneBehaviour Cinematics;

	/// <summary>
	/// Identifies the button.
	/// </summary>
	public MenuButton Button;

	/// <summary>
	/// If true, the sprite highlight effect for this button is always enabled when the scene is loaded.
	/// All sprites are white (excluding the children ones).
	/// </summary>
	public bool IsDefault;

	/// <summary>
	/// All of the (parent)sprites in the prefab.
	/// </summary>
	private SpriteRenderer[] allSprites;
	
	private void Start()
	{
		allSprites = GetComponentsInChildren<SpriteRenderer>();

		SetSpriteColor(Color.gray);
		if (IsDefault) Select();
	}

	private void SetSpriteColor(Color color)
	{
		foreach (SpriteRenderer r in allSprites)
		{
			if (r.name.StartsWith("Thin")) // change only thin sprites color
				r.color = color;
		}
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
		SetSpriteColor(Color.white);
		Cinematics.OnButtonSelected(Button);
	}

	/// <summary>
	/// Unselects the gameobject that is attached to this script.
	/// </summary>
	public override void Unselect()
	{
		SetSpriteColor(Color.gray);
	}

	/// <summary>
	/// Triggers the click event on this gameobject.
	/// </summary>
	public override void Click()
	{
		Cinematics.OnButtonPressed(Button);
	}
}
