using UnityEngine;

/// <summary>
/// Options menu behaviour.
/// </summary>
public class OptionsMenuBehaviour : MonoBehaviour
{
	/// <summary>
	/// Delegate for the OnMenuClosedCallback callback.
	/// Used to let other gameobjects to know when this object has been destroyed.
	/// </summary>
	public delegate void OnMenuClosedCallback();

	/// <summary>
	/// It will be called as soon as this object has been destroyed.
	/// </summary>
	public OnMenuClosedCallback OnMenuClosed;

	/// <summary>
	/// Used to save and restore the previous timescale setting.
	/// </summary>
	private float originalTimeScale;

	/// <summary>
	/// True if the sound volume element is shown.
	/// </summary>
	private bool isShowingSoundVolume;

	/// <summary>
	/// True if the music volume element is shown.
	/// </summary>
	private bool isShowingMusicVolume;
	
	/// <summary>
	/// True if the ambient volume element is shown.
	/// </summary>
	private bool isShowingAmbientVolume;

	/// <summary>
	/// True if the character selector is shown.
	/// </summary>
	private bool isShowingCharacterSelector;
	/// <summary>
	/// The character identifier.
	/// </summary>
	private int characterId;
	private int originalCharacterId;

	/// <summary>
	/// Icon for characterId 0.
	/// </summary>
	public SpriteRenderer CharacterIcon_Boy;

	/// <summary>
	/// Icon for characterId 1.
	/// </summary>
	public SpriteRenderer CharacterIcon_Girl;
	
	/// <summary>
	/// Used to fade the whole screen.
	/// </summary>
	public FaderBehaviour Fader;

	/// <summary>
	/// Icon for the sound volume.
	/// </summary>
	public SpriteRenderer SoundIcon;

	/// <summary>
	/// Background for the sound volume.
	/// </summary>
	public SpriteRenderer SoundBackground;

	/// <summary>
	/// Icon for the music volume.
	/// </summary>
	public SpriteRenderer MusicIcon;
	
	/// <summary>
	/// Background for the music volume.
	/// </summary>
	public SpriteRenderer MusicBackground;

	/// <summary>
	/// Icon for the ambient volume.
	/// </summary>
	public SpriteRenderer AmbientIcon;

	/// <summary>
	/// Background for the ambient volume.
	/// </summary>
	public SpriteRenderer AmbientBackground;

	/// <summary>
	/// Icon for the character selector.
	/// </summary>
	public GameObject CharacterSelectorIcon;
	
	/// <summary>
	/// Background for the character selector.
	/// </summary>
	public SpriteRenderer CharacterSelectorBackground;

	/// <summary>
	/// The controls menu prefab.
	/// </summary>
	public GameObject ControlsMenuPrefab;

	/// <summary>
	/// Menu buttons controller.
	/// </summary>
	private MenuButtonsController menuController;

	/// <summary>
	/// Reference to the sound system.
	/// </summary>
	private SoundSystem soundSystem;

	private float soundVolume = 10;
	private float originalSoundVolume = 10;
	
	private float musicVolume = 7;
	private float originalMusicVolume = 7;
	
	private float ambientVolume = 5;
	private float originalAmbientVolume = 5;

	private void Start()
	{
		menuController = GetComponent<MenuButtonsController>();
		menuController.OnLeftButtonPressed = OnLeftButtonPressed;
		menuController.OnRightButtonPressed = OnRightButtonPressed;
		menuController.SoundSystem = soundSystem;

		Show();
	}

	/// <summary>
	/// Shows this menu on screen.
	/// </summary>
	public void Show()
	{
		originalTimeScale = Time.timeScale;
		Time.timeScale = 0;
		AudioListener.pause = true;

		menuController.enabled = true;
		menuController.SoundSystem.PlayFromCustomSource(menuController.Source, menuController.ButtonClick);
	}

	/// <summary>
	/// Hides this menu from the screen.
	/// </summary>
	public void Hide()
	{
		Time.timeScale = originalTimeScale;
		AudioListener.pause = false;
		
		if (OnMenuClosed != null) 
			OnMenuClosed();
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Call this when a button is pressed.
	/// </summary>
	/// <param name="buttonId">Button identifier.</param>
	public void OnButtonPressed(OptionsMenuButton buttonId)
	{
		if (menuController.enabled == false) return;

		menuController.SoundSystem.PlayFromCustomSource(menuController.Source, menuController.ButtonClick);
		switch (buttonId)
		{
		case OptionsMenuButton.Return:
			menuController.Disable();
			Hide();
			break;
		case OptionsMenuButton.Sound:
			ShowSoundVolume();
			break;
		case OptionsMenuButton.Music:
			ShowMusicVolume();
			break;
		case OptionsMenuButton.Ambient:
			ShowAmbientVolume();
			break;
		case OptionsMenuButton.Character:
			ShowCharacterSelector();
			break;
		case OptionsMenuButton.Controller:
			menuController.Disable();
			
			Vector3 position = Camera.main.transform.position;
			position.z = -2;

			ControlsMenuBehaviour controlsMenuController = ((GameObject) Instantiate(ControlsMenuPrefab, position, Quaternion.identity)).GetComponent<ControlsMenuBehaviour>();
			controlsMenuController.SetSoundSystem(soundSystem);
			controlsMenuController.OnMenuClosed = OnControlsMenuClosed;
			break;
		case OptionsMenuButton.Exit:
			menuController.Disable();

			Fader.FadeOut(1, delegate {
				Time.timeScale = originalTimeScale;
				AudioListener.pause = false;

				Application.LoadLevel("IntroCinematics");
			});
			break;
		}
	}

	/// <summary>
	/// Call this when a button is selected.
	/// </summary>
	/// <param name="buttonId">Button identifier.</param>
	public void OnButtonSelected(OptionsMenuButton buttonId)
	{
		menuController.SoundSystem.PlayFromCustomSource(menuController.Source, menuController.ButtonChange);
		
		if (buttonId != OptionsMenuButton.Sound && isShowingSoundVolume)
			HideSoundVolume();
		
		if (buttonId != OptionsMenuButton.Music && isShowingMusicVolume)
			HideMusicVolume();
		
		if (buttonId != OptionsMenuButton.Ambient && isShowingAmbientVolume)
			HideAmbientVolume();

		if (buttonId != OptionsMenuButton.Character && isShowingCharacterSelector)
			HideCharacterSelector();
	}

	/// <summary>
	/// Call this when a button is unselected.
	/// </summary>
	/// <param name="buttonId">Button identifier.</param>
	public void OnButtonUnselected(OptionsMenuButton buttonId)
	{

	}

	/// <summary>
	/// Binds the sound system.
	/// </summary>
	/// <param name="soundSystem">Sound system.</param>
	public void SetSoundSystem(SoundSystem soundSystem)
	{
		this.soundSystem = soundSystem;
	}

	private void OnGUI()
	{
		if (isShowingSoundVolume)
		{
			Vector3 posOnScreen = Camera.main.WorldToScreenPoint(SoundBackground.transform.position);
			soundVolume = GUI.HorizontalSlider(new Rect(posOnScreen.x - 100, Screen.height - posOnScreen.y, 200, 30), soundVolume, 0, 10);

			if (soundSystem != null)
				soundSystem.UpdateSoundVolume(soundVolume);
		}

		if (isShowingMusicVolume)
		{
			Vector3 posOnScreen = Camera.main.WorldToScreenPoint(MusicBackground.transform.position);
			musicVolume = GUI.HorizontalSlider(new Rect(posOnScreen.x - 100, Screen.height - posOnScreen.y, 200, 30), musicVolume, 0, 10);
			
			if (soundSystem != null)
				soundSystem.UpdateMusicVolume(musicVolume);
		}

		if (isShowingAmbientVolume)
		{
			Vector3 posOnScreen = Camera.main.WorldToScreenPoint(AmbientBackground.transform.position);
			ambientVolume = GUI.HorizontalSlider(new Rect(posOnScreen.x - 100, Screen.height - posOnScreen.y, 200, 30), ambientVolume, 0, 10);
			
			if (soundSystem != null)
				soundSystem.UpdateAmbientVolume(ambientVolume);
		}
		
		if (isShowingCharacterSelector)
		{
			Vector3 posOnScreen = Camera.main.WorldToScreenPoint(CharacterSelectorBackground.transform.position);
			characterId = Mathf.RoundToInt(GUI.HorizontalSlider(new Rect(posOnScreen.x - 50, Screen.height - posOnScreen.y, 150, 30), characterId, 0, 1));

			UpdateCharacterIcon();
		}
	}

	private void ShowSoundVolume()
	{
		if (isShowingSoundVolume) return;

		originalSoundVolume = soundSystem.SfxVolume * 10;
		soundVolume = originalSoundVolume;

		Trace.Log(TracingOptions.Sound, "Showing sound volume: " + soundVolume);

		isShowingSoundVolume = true;
		SoundIcon.enabled = false;
	}
	
	private void HideSoundVolume()
	{
		isShowingSoundVolume = false;
		SoundIcon.enabled = true;

		Trace.Log(TracingOptions.Sound, "Hiding sound volume: " + soundVolume);

		if (soundVolume != originalSoundVolume)
		{
			Storage.Instance.Settings.SoundVolume = Mathf.RoundToInt(soundVolume);
			Storage.Instance.Save();
		}
	}

	private void ShowMusicVolume()
	{
		if (isShowingMusicVolume)	return;

		originalMusicVolume = Storage.Instance.Settings.MusicVolume;
		musicVolume = originalMusicVolume;

		isShowingMusicVolume = true;
		MusicIcon.enabled = false;
	}
	
	private void HideMusicVolume()
	{
		isShowingMusicVolume = false;
		MusicIcon.enabled = true;

		if (musicVolume != originalMusicVolume)
		{
			Storage.Instance.Settings.MusicVolume = Mathf.RoundToInt(musicVolume);
			Storage.Instance.Save();
		}
	}

	private void ShowAmbientVolume()
	{
		if (isShowingAmbientVolume)	return;

		originalAmbientVolume = Storage.Instance.Settings.AmbientVolume;
		ambientVolume = originalAmbientVolume;

		Trace.Log(TracingOptions.Sound, "Showing ambient volume: " + ambientVolume);

		isShowingAmbientVolume = true;
		AmbientIcon.enabled = false;
	}
	
	private void HideAmbientVolume()
	{
		isShowingAmbientVolume = false;
		AmbientIcon.enabled = true;

		Trace.Log(TracingOptions.Sound, "Hiding ambient volume: " + ambientVolume);

		if (ambientVolume != originalAmbientVolume)
		{
			Storage.Instance.Settings.AmbientVolume = Mathf.RoundToInt(ambientVolume);
			Storage.Instance.Save();
		}
	}

	private void ShowCharacterSelector()
	{
		if (isShowingCharacterSelector) return;

		originalCharacterId = Storage.Instance.Settings.CharacterId;
		characterId = originalCharacterId;

		Trace.Log(TracingOptions.Sound, "Showing character selector: " + characterId);

		isShowingCharacterSelector = true;
		CharacterSelectorIcon.SetActive(false);

		UpdateCharacterIcon();	
	}
	
	private void HideCharacterSelector()
	{
		isShowingCharacterSelector = false;
		CharacterSelectorIcon.SetActive(true);

		Trace.Log(TracingOptions.Sound, "Hiding character selector: " + characterId);

		if (characterId != originalCharacterId)
		{
			Storage.Instance.Settings.CharacterId = characterId;
			Storage.Instance.Save();
		}

		CharacterIcon_Boy.enabled = false;
		CharacterIcon_Girl.enabled = false;
	}

	private void UpdateCharacterIcon()
	{
		if (characterId == 0)
		{
			CharacterIcon_Boy.enabled = true;
			CharacterIcon_Girl.enabled = false;
		}
		else
		{
			CharacterIcon_Boy.enabled = false;
			CharacterIcon_Girl.enabled = true;
		}
	}

	private void OnControlsMenuClosed()
	{
		menuController.SoundSystem.PlayFromCustomSource(menuController.Source, menuController.ButtonClick);
		menuController.Enable();
	}

	private void OnLeftButtonPressed()
	{
		if (isShowingSoundVolume)
		{
			soundVolume -= 0.5f;
			if (soundVolume < 0) soundVolume = 0;
		}
		else if (isShowingMusicVolume)
		{
			musicVolume -= 0.5f;
			if (musicVolume < 0) musicVolume = 0;
		}
		else if (isShowingAmbientVolume)
		{
			ambientVolume -= 0.5f;
			if (ambientVolume < 0) ambientVolume = 0;
		}
		else if (isShowingCharacterSelector)
		{
			characterId--;
			if (characterId < 0) characterId = 0;

			UpdateCharacterIcon();	
		}
	}

	private void OnRightButtonPressed()
	{
		if (isShowingSoundVolume)
		{
			soundVolume += 0.5f;
			if (soundVolume > 10) soundVolume = 10;
		}
		else if (isShowingMusicVolume)
		{
			musicVolume += 0.5f;
			if (musicVolume > 10) musicVolume = 10;
		}
		else if (isShowingAmbientVolume)
		{
			ambientVolume += 0.5f;
			if (ambientVolume > 10) ambientVolume = 10;
		}
		else if (isShowingCharacterSelector)
		{
			characterId++;
			if (characterId > 1) characterId = 1;
			
			UpdateCharacterIcon();	
		}
	}
}
