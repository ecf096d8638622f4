/*
 * A singleton front for player input that reads either the touch joystick and jump button or
 * Unity's input axes and buttons. Update opens the options menu or hint dialog and tracks the
 * pause state through isPaused. It also freezes time while the Steam overlay is active, and
 * handles hotkeys for quality settings.
 */
using UnityEngine;

public class InputController : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake; every static member reads it, so they only work after an InputController has
	/// woken.
	/// </summary>
	private static InputController instance;
		
	public QualitySettingsMonitor QualitySettings;
	
	public GameObject OptionsMenuPrefab;
	public HintDialog HintDialog;
		
	private TouchInputBehaviour joystick;
	private TouchButtonBehaviour jumpButton;
	
	public bool UseTouchInterface;
	public bool AllowPauseMenu;
	
	private bool isPaused;
	public static bool IsPaused
	{
		get { return instance.isPaused; }
	}
	
	private bool isHoldButtonDown;
	public static bool IsHoldButtonDown
	{
		get { return instance.isHoldButtonDown; }
	}	
	
	private float originalTimeScale;
	private bool isPausedForOverlay;
	
	void Awake ()
	{
		instance = this;
		
		// Closing the hint dialog clears isPaused only when the pause menu is allowed at startup.
		if (AllowPauseMenu)
			HintDialog.OnMenuClosed = OnMenuClosed;
	}
	
	void Start () 
	{
		joystick = transform.FindChild("Joystick").GetComponent<TouchInputBehaviour>();
		jumpButton = transform.FindChild("JumpButton").GetComponent<TouchButtonBehaviour>();
		
		// The touch controls are looked up before being hidden, so switching UseTouchInterface
		// later still finds them.
		if (!UseTouchInterface)
		{
			joystick.gameObject.SetActive(false);
			jumpButton.gameObject.SetActive(false);
		}
	}
		
	void Update()
	{
		// The overlay pause is tracked apart from isPaused and saves its own time scale.
		if (!isPausedForOverlay && Steamworks.Instance.IsOverlayActive)
			PauseForOverlay();
		else if (isPausedForOverlay && !Steamworks.Instance.IsOverlayActive)
			UnpauseForOverlay();
		
		if (AllowPauseMenu && !isPaused)
		{
			if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.JoystickButton7))
			{
				isPaused = true;
				Vector3 position = Camera.main.transform.position;
				position.z = -1;
				
				OptionsMenuBehaviour menu = ((GameObject)Instantiate(OptionsMenuPrefab, position, Quaternion.identity)).GetComponent<OptionsMenuBehaviour>();
				// The options menu clears isPaused through this same callback when it closes.
				menu.OnMenuClosed = OnMenuClosed;
				menu.SetSoundSystem(LevelManager.Instance.SoundSystem);
			}
			else if (Input.GetButtonDown("Hint"))
			{
				// Pressing H this frame means keyboard, which picks the keyboard button sprites in
				// the dialog.
				bool isUsingKeyboard = Input.GetKeyDown(KeyCode.H);
				bool hintDialogOpened = HintDialog.Show(Camera.main.transform.position, isUsingKeyboard);
				
				// If no hint is set up, the dialog plays a sound and stays closed, and play
				// continues.
				if (hintDialogOpened)
					isPaused = true;
			}
			
			// Hold is only sampled while unpaused, so it keeps its last value during a pause.
			isHoldButtonDown = Input.GetButton("Hold");
						
			joystickInput.x = Input.GetAxis("Horizontal");
			joystickInput.y = Input.GetAxis("Vertical");
		}
		else 
		{
			if (AllowPauseMenu && HintDialog.IsVisible)
			{
				if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Hold"))
				{	
					// Hide fires OnMenuClosed, which resets isPaused.
					HintDialog.Hide();
				}
			}
			
			// Movement axes are still read while paused.
			joystickInput.x = Input.GetAxis("Horizontal");
			joystickInput.y = Input.GetAxis("Vertical");
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha1) && QualitySettings != null)
			QualitySettings.ToggleMist();
		
		if (Input.GetKeyDown(KeyCode.Alpha2) && QualitySettings != null)
		{
			Trace.Log(TracingOptions.Misc, "Toggle Vignette");
			QualitySettings.ToggleVignette();
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha0) && QualitySettings != null)
			QualitySettings.ToggleFpsCounter();
	}
	
	private void OnMenuClosed()
	{
		isPaused = false;
	}
	
	void PauseForOverlay()
	{
		originalTimeScale = Time.timeScale;
		Time.timeScale = 0;
		AudioListener.pause = true;
		
		isPausedForOverlay = true;
	}
	
	void UnpauseForOverlay()
	{
		Time.timeScale = originalTimeScale;
        AudioListener.pause = false;
		
		isPausedForOverlay = false;
	}
	
	public static Vector2 GetJoystickInput()
	{
		if (instance.UseTouchInterface)
			return instance.joystick.position;
		else
			return instance.joystickInput;
	}
		
	public static bool HasJumpButtonBeenPressed()
	{
		if (instance.UseTouchInterface)
			return instance.jumpButton.HasButtonBeenPressed;
		else
			return Input.GetButtonDown("Jump");
	}
	
	public static bool IsJumpButtonStillPressed()
	{
		if (instance.UseTouchInterface)
			return instance.jumpButton.IsButtonStillPressed;
		else
			return Input.GetButton("Jump");
	}
		
	public static void EnablePauseMenu()
	{
		instance.AllowPauseMenu = true;
	}
	
	public static void DisablePauseMenu()
	{
		instance.AllowPauseMenu = false;
	}
		
	#region Simulate Input
	public Vector2 joystickInput;
	public float Acceleration = 1f;
	public float Deceleration = 1f;
	
	/// <summary>
	/// Only x is clamped, e.g. 0.8 becomes 0.3. The next Update overwrites joystickInput from the
	/// axes, so the clamp lasts until then.
	/// </summary>
	public static void SnapInput()
	{
		instance.joystickInput.x = Mathf.Clamp(instance.joystickInput.x, -0.3f, 0.3f);
	}
	#endregion
}
