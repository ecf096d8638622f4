/*
 * A pausing hint dialog that reveals up to three panels, one per request. SetupCurrentHint loads
 * the sprites and their order and enables hints. Show freezes time and audio and shows every panel
 * already earned. Each press of the hint button runs OnHint, which advances CurrentPanelState and
 * lays the panels out again. Hide restores the time scale, unpauses audio and fires OnMenuClosed.
 */
using System;
using UnityEngine;

public class HintDialog : MonoBehaviour 
{
	private enum PanelState {
		NoHints = 0,
		HintA = 1,
		HintB = 2,
		HintC = 3
	}
		
	private Transform myTransform;
	/// <summary>
	/// Saved by Show and restored by Hide, so whatever scale was running before the dialog opened
	/// comes back.
	/// </summary>
	private float originalTimeScale;
	public delegate void OnMenuClosedCallback();
	public OnMenuClosedCallback OnMenuClosed;
	
	private SpriteRenderer currentPanel;
	
	public SpriteRenderer PanelA;
	public SpriteRenderer PanelB;
	public SpriteRenderer PanelC;
	public int CurrentPanelState;
	
	public HintButtonBehaviour Button;
	
	public SpriteRenderer HintButtonKeyboardSprite;
	public SpriteRenderer HintButtonControllerSprite;
	public SpriteRenderer CancelButtonKeyboardSprite;
	public SpriteRenderer CancelButtonControllerSprite;
	
	[Range(1, 3)]
	public int PanelOrderA = 1;
	[Range(1, 3)]
	public int PanelOrderB = 2;
	[Range(1, 3)]
	public int PanelOrderC = 3;
	
	private bool hintEnabled;
	
	public bool IsVisible { get; private set; }

    void Awake() 
	{
		myTransform = transform;
				
		// Hint button presses route to OnHint from here on.
		Button.OnHint = OnHint;
    }
	
	private void Start()
	{
	}
	
	public bool Show(Vector3 position, bool isUsingKeyboard)
	{
		// Returning false tells the caller the dialog did not open, so it should not treat the
		// game as paused.
		if (!hintEnabled)
		{
			Trace.Log(TracingOptions.Misc, "No hints setup. Using keyboard: {0}", isUsingKeyboard);
			LevelManager.Instance.SoundSystem.PlayNoHintSound();
			return false;
		}
				
		Trace.Log(TracingOptions.Misc, "Hint dialog opening. Using keyboard: {0}", isUsingKeyboard);
		
		HintButtonKeyboardSprite.enabled = isUsingKeyboard;
		CancelButtonKeyboardSprite.enabled = isUsingKeyboard;
		
		HintButtonControllerSprite.enabled = !isUsingKeyboard;
		CancelButtonControllerSprite.enabled = !isUsingKeyboard;
				
		Refresh();
		
		gameObject.SetActive(true);
		originalTimeScale = Time.timeScale;
		Time.timeScale = 0;
		AudioListener.pause = true;
		
		position.z = 0;
		myTransform.position = position;
		
		IsVisible = true;
		
		return true;
	}
	
	public void Hide()
	{
		Trace.Log(TracingOptions.Misc, "Hint dialog closing.");
		
		Time.timeScale = originalTimeScale;
        AudioListener.pause = false;
			
		if (OnMenuClosed != null)
			OnMenuClosed();
		
		IsVisible = false;
		
		gameObject.SetActive(false);
	}
	
	public void SetupCurrentHint(Sprite panelA, Sprite panelB, Sprite panelC, int panelOrderA, int panelOrderB, int panelOrderC)
	{
		// Each new hint starts with nothing revealed.
		CurrentPanelState = (int)PanelState.NoHints;
		hintEnabled = true;
		
		PanelA.sprite = panelA;
		PanelB.sprite = panelB;
		PanelC.sprite = panelC;
		
		PanelOrderA = panelOrderA;
		PanelOrderB = panelOrderB;
		PanelOrderC = panelOrderC;
	}
	
	public void DisableCurrentHint()
	{
		hintEnabled = false;
	}
	
	private void Refresh()
	{
		PreparePanel(PanelA, PanelOrderA);
		PreparePanel(PanelB, PanelOrderB);
		PreparePanel(PanelC, PanelOrderC);
			
		// Once all three panels are shown, there is nothing left to request.
		if (CurrentPanelState >= (int)PanelState.HintC)
			Button.Hide();
		else
			Button.Show();
	}
	
	private void PreparePanel(SpriteRenderer panel, int panelOrder) 
	{
		panel.enabled = false;
						
		// A panel is visible once the state reaches its order; at state 1 only the panel ordered 1
		// shows.
		if (CurrentPanelState >= panelOrder)
			panel.enabled = true;
	
		// The panel ordered one past the state is the next to reveal, so the button sits on it; at
		// state 0 that is the panel ordered 1.
		if (CurrentPanelState == panelOrder - 1)
		{
			Button.Transform.position = panel.transform.position;
			currentPanel = panel;
		}
	}
	
	private void OnHint()
	{
		Debug.Log("New Hint requested.");
				
		currentPanel.enabled = true;
		
		// Refresh then shows this panel as earned and moves the button to the next one.
		CurrentPanelState++;
		
		Refresh();
	}
}
