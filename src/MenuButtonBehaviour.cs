using UnityEngine;

/// <summary>
/// Base class for a generic menu button.
/// </summary>
public abstract class MenuButtonBehaviour : MonoBehaviour
{
	/// <summary>
	/// Represents the 2D hitbox of the button.
	/// </summary>
	private BoxCollider2D hitbox;

	/// <summary>
	/// Selects the gameobject that is attached to this script.
	/// </summary>
	public abstract void Select();

	/// <summary>
	/// Unselects the gameobject that is attached to this script.
	/// </summary>
	public abstract void Unselect();

	/// <summary>
	/// Triggers the click event on this gameobject.
	/// </summary>
	public abstract void Click();

	/// <summary>
	/// Enables the 2D hitbox of the button.
	/// The button will be clickable.
	/// </summary>
	public void EnableHitbox()
	{
		hitbox.enabled = true;
	}

	/// <summary>
	/// Disables the 2D hitbox of the button.
	/// The button will not be clickable.
	/// </summary>
	public void DisableHitbox()
	{
		hitbox.enabled = false;
	}

	private void Awake()
	{
		hitbox = GetComponent<BoxCollider2D>();
	}
}
