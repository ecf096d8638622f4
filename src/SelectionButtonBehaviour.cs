using UnityEngine;

/// <summary>
/// Selection button behaviour.
/// </summary>
public class SelectionButtonBehaviour : ButtonBehaviour
{
	/// <summary>
	/// Color of the image when selected.
	/// </summary>
	public Color SelectedColor = Color.white;
	
	/// <summary>
	/// Color of the image when not selected.
	/// </summary>
	public Color UnselectedColor = Color.gray;

	private SpriteRenderer Sign;
	private SpriteRenderer SignBackground;
	public SpriteRenderer SecondarySprite;

	private void Start()
	{
		Sign = GetComponent<SpriteRenderer>();

		Sign.color = UnselectedColor;
		SecondarySprite.color = UnselectedColor;
	}
	
	private void OnMouseEnter()
	{
		Sign.color = SelectedColor;
		SecondarySprite.color = SelectedColor;

		// play sfx
		Controller.SendMessage("OnButtonSelected");
	}
	
	private void OnMouseExit()
	{
		Sign.color = UnselectedColor;
		SecondarySprite.color = UnselectedColor;
	}
}
