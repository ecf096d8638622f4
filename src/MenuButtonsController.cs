using UnityEngine;

/// <summary>
/// Menu buttons controller.
/// </summary>
public class MenuButtonsController : MonoBehaviour
{
	/// <summary>
	/// Defines a callback function to trigger when an action button has been pressed.
	/// </summary>
	public delegate void OnButtonPressedCallback();

	/// <summary>
	/// Callback function to trigger when an action button has been pressed.
	/// </summary>
	public OnButtonPressedCallback OnRightButtonPressed;

	/// <summary>
	/// Callback function to trigger when an action button has been pressed.
	/// </summary>
	public OnButtonPressedCallback OnLeftButtonPressed;

	/// <summary>
	/// It represents the time to wait before accepting a new input.
	/// Once the required amount of time has passed, new input will be checked.
	/// </summary>
	private float inputDebounce;

	/// <summary>
	/// How much time should pass before input is received again.
	/// This allows us to control the speed of the menu.
	/// </summary>
	private float inputSpeed = 0.1f;

	/// <summary>
	/// The index of the currently selected button.
	/// Assumption: valid index must not be less than 0 indexes.
	/// </summary>
	private int currentlySelectedMenuItem;

	/// <summary>
	/// Link to the sound system.
	/// </summary>
	public SoundSystem SoundSystem;

	/// <summary>
	/// Reference to the audiosource for playing sfx.
	/// </summary>
	public AudioSource Source;

	/// <summary>
	/// Sound effect to play when selecting a different menu button.
	/// </summary>
	public SoundEffect ButtonChange;

	/// <summary>
	/// Sound effect to play when selecting a menu button.
	/// </summary>
	public SoundEffect ButtonClick;

	/// <summary>
	/// All of the menu buttons.
	/// </summary>
	public MenuButtonBehaviour[] Buttons;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		Source.ignoreListenerPause = true;
	}

	/// <summary>
	/// Polls the keyboard input, to perform menu navigation.
	/// </summary>
	private void Update()
	{
		// select the "focused" element of the menu
		if (Input.GetKeyDown(KeyCode.Return) || InputController.HasJumpButtonBeenPressed())
		{
			if (currentlySelectedMenuItem != -1)
				Buttons[currentlySelectedMenuItem].Click();
		}
		else
		{
			// actions
			bool up = false, down = false, left = false, right = false;

			Vector2 joystickInput = InputController.GetJoystickInput();
			float time = Time.realtimeSinceStartup;

			if (Mathf.Abs(joystickInput.x) < 0.1f && Mathf.Abs(joystickInput.y) < 0.1f)
				inputDebounce = 0;

			if (time - inputDebounce > inputSpeed)
			{
				inputDebounce = time;

				if (joystickInput.y > 0.95f) // up
					up = true;
				else if (joystickInput.y < -0.95f) // down
					down = true;
				else if (joystickInput.x > 0.95f) // right
					right = true;
				else if (joystickInput.x < -0.95f) // left
					left = true;
			}

			bool hasMenuButtonBeenSelected = false;
			
			// otherwise check keyboard input
			down |= Input.GetKeyDown(KeyCode.DownArrow);
			if (down)
			{
				hasMenuButtonBeenSelected = true;

				currentlySelectedMenuItem++;
				if (currentlySelectedMenuItem >= Buttons.Length)
					currentlySelectedMenuItem = 0;
			}
			
			up |= Input.GetKeyDown(KeyCode.UpArrow);
			if (up)
			{
				hasMenuButtonBeenSelected = true;

				currentlySelectedMenuItem--;
				if (currentlySelectedMenuItem < 0)
					currentlySelectedMenuItem = Buttons.Length - 1;
			}

			left |= Input.GetKeyDown(KeyCode.LeftArrow);
			right |= Input.GetKeyDown(KeyCode.RightArrow);

			if (left && OnLeftButtonPressed != null)
				OnLeftButtonPressed();
			
			if (right && OnRightButtonPressed != null)
				OnRightButtonPressed();

			if (hasMenuButtonBeenSelected)
			{
				// update all buttons
				foreach (MenuButtonBehaviour button in Buttons)
					button.Unselect();

				// select the new one
				Buttons[currentlySelectedMenuItem].Select();			
			}
		}
	}

	/// <summary>
	/// Enables the instance and all its buttons.
	/// </summary>
	public void Enable()
	{
		foreach (MenuButtonBehaviour button in Buttons)
			button.EnableHitbox();

		enabled = true;
	}

	/// <summary>
	/// Disables the instance and all its buttons.
	/// </summary>
	public void Disable()
	{
		enabled = false;

		foreach (MenuButtonBehaviour button in Buttons)
			button.DisableHitbox();
	}
}
