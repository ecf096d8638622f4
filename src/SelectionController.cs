using UnityEngine;

/// <summary>
/// Handles level selection.
/// </summary>
public class SelectionController : MonoBehaviour
{
	/// <summary>
	/// Locked level color.
	/// </summary>
	private static readonly Color LockedLevelColor = new Color(.1f, .1f, .1f);

	/// <summary>
	/// A reference to the main menu controller.
	/// </summary>
	public CinematicsSceneBehaviour MainMenuController;

	/// <summary>
	/// Link to the sound system.
	/// </summary>
	public SoundSystem SoundSystem;

	/// <summary>
	/// Reference to the audiosource for playing sfx.
	/// </summary>
	public AudioSource Source;

	/// <summary>
	/// Sound effect played when changing a selection, such as: current level or currently selected control.
	/// </summary>
	public SoundEffect ButtonChange;

	/// <summary>
	/// Sound effect played when a button is pressed.
	/// </summary>
	public SoundEffect ButtonClick;

	/// <summary>
	/// Sound effect played when a locked level is chosen.
	/// </summary>
	public SoundEffect ButtonFailure;

	/// <summary>
	/// Position of the camera.
	/// </summary>
	public Transform CameraPosition;

	/// <summary>
	/// Reference to the faderbehaviour.
	/// </summary>
	public FaderBehaviour Fader;

	/// <summary>
	/// The speed of the camera for moving from one level to another.
	/// </summary>
	private float selectionCameraSpeed = 10.0f;

	/// <summary>
	/// The selection buttons: left arrow, accept, cancel and right arrow.
	/// </summary>
	public SelectionButtonBehaviour LeftArrow;

	public SelectionButtonBehaviour AcceptButton;
	public SelectionButtonBehaviour CancelButton;
	public SelectionButtonBehaviour RightArrow;

	/// <summary>
	/// All levels in order.
	/// </summary>
	public Transform [] Levels;

	/// <summary>
	/// Currently selected level;
	/// </summary>
	private int currentLevel;

	/// <summary>
	/// The maximum level the user has reached.
	/// </summary>
	private int maxLevelReached;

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
	/// The selected button.
	/// </summary>
	private int selectedButton;

	/// <summary>
	/// Sets up all the required objects.
	/// </summary>
	private void Start()
	{
		// lock all levels that are not yet reached
		maxLevelReached = Storage.Instance.Settings.MaxLevelReached;
		
		for (int i = maxLevelReached + 2; i < Levels.Length; i++)
		{
			Levels[i].collider2D.enabled = false;
			SpriteRenderer [] sprites = Levels[i].GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer sprite in sprites)
			{
				sprite.color = LockedLevelColor;
			}
		}

		Fader.FadeIn(3);
	}

	/// <summary>
	/// Enables the gameobject.
	/// </summary>
	private void OnEnable()
	{
		SoundSystem.PlayFromCustomSource(Source, ButtonClick);
		currentLevel = 0;
	}
	
	private void Update()
	{
		// move camera to the next level
		CameraPosition.position = new Vector3(
			Mathf.Lerp(CameraPosition.position.x, Levels[currentLevel].position.x, Time.deltaTime * selectionCameraSpeed),
			Mathf.Lerp(CameraPosition.position.y, Levels[currentLevel].position.y, Time.deltaTime * selectionCameraSpeed),
			CameraPosition.position.z
			);

		// handle input
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetButtonDown("Jump"))
		{
			if (selectedButton == 0)
				Previous();
			else if (selectedButton == 1)
				SelectLevel();
			else if (selectedButton == 3)
				Next();
			else
				Back();
		}
		else
		{
			// actions
			bool left = false, right = false;
			
			Vector2 joystickInput = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
			float time = Time.realtimeSinceStartup;
			
			if (Mathf.Abs(joystickInput.x) < 0.1f && Mathf.Abs(joystickInput.y) < 0.1f)
				inputDebounce = 0;
			
			if (time - inputDebounce > inputSpeed)
			{
				inputDebounce = time;
				
				if (joystickInput.x > 0.95f) // right
					right = true;
				else if (joystickInput.x < -0.95f) // left
					left = true;
			}
			
			bool hasButtonBeenSelected = false;

			left |= Input.GetKeyDown(KeyCode.LeftArrow);
			if (left)
			{
				hasButtonBeenSelected = true;

				selectedButton--;
				if (selectedButton < 0)
					selectedButton = 0;
			}

			right |= Input.GetKeyDown(KeyCode.RightArrow);
			if (right)
			{
				hasButtonBeenSelected = true;
				
				selectedButton++;
				if (selectedButton > 3)
					selectedButton = 3;
			}

			if (hasButtonBeenSelected)
			{
				LeftArrow.SendMessage("OnMouseExit");
				AcceptButton.SendMessage("OnMouseExit");
				CancelButton.SendMessage("OnMouseExit");
				RightArrow.SendMessage("OnMouseExit");

				if (selectedButton == 0)
					LeftArrow.SendMessage("OnMouseEnter");
				else if (selectedButton == 1)
					AcceptButton.SendMessage("OnMouseEnter");
				else if (selectedButton == 3)
					RightArrow.SendMessage("OnMouseEnter");
				else
					CancelButton.SendMessage("OnMouseEnter");
			}
		}
	}

	/// <summary>
	/// Shows the next level.
	/// </summary>
	private void Next()
	{
		SoundSystem.PlayFromCustomSource(Source, ButtonClick);

		currentLevel++;
		if (currentLevel >= Levels.Length)
			currentLevel = 0;
	}

	/// <summary>
	/// Shows the previous level.
	/// </summary>
	private void Previous()
	{
		SoundSystem.PlayFromCustomSource(Source, ButtonClick);

		currentLevel--;
		if (currentLevel < 0)
			currentLevel = Levels.Length - 1;
	}

	/// <summary>
	/// Pressed when the 'back' button has been pressed.
	/// </summary>
	private void Back()
	{
		SoundSystem.PlayFromCustomSource(Source, ButtonClick);

		// HACK: for some reason, the SO attached to CancelButton sends an OnMouseExit message periodically, this fixes it
		// the exact reason of why an OnMouseExit is being sent is unknown
		CancelButton.SendMessage("OnMouseExit");

		MainMenuController.ShowMainMenu();
	}

	/// <summary>
	/// Selects the currently selected level and loads the appropriate scene with associated cinematics.
	/// </summary>
	private void SelectLevel()
	{
		SoundSystem.PlayFromCustomSource(Source, ButtonClick);

		if (currentLevel == 0) // intro
		{
			Storage.Instance.Settings.CurrentLevel = 0;
			Storage.Instance.Save();

			MainMenuController.ShowMainMenu();
			MainMenuController.PlayIntro();
		}
		else if (currentLevel - 1 <= maxLevelReached)
		{
			Storage.Instance.Settings.CurrentLevel = currentLevel - 1;
			Storage.Instance.Save();

			Fader.FadeOut(1, delegate { Application.LoadLevel("Main"); });
		}
		else
		{
			SoundSystem.PlayFromCustomSource(Source, ButtonFailure);
		}
	}

	/// <summary>
	/// Called by SelectionButtonBehaviour when a selection arrow is selected.
	/// </summary>
	private void OnButtonSelected()
	{
		SoundSystem.PlayFromCustomSource(Source, ButtonChange);
	}
}
