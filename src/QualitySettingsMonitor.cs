using UnityEngine;

/// <summary>
/// Switches the mist projection, the vignette and the FPS counter that the scene hands in on and off.
/// </summary>
public class QualitySettingsMonitor : MonoBehaviour
{
	public GameObject MistProjection;
	public GameObject Vignette;
	public GameObject FpsCounter;
	
	public void ToggleMist()
	{
		MistProjection.SetActive(!MistProjection.activeSelf);
	}
	
	public void ToggleVignette()
	{
		Vignette.SetActive(!Vignette.activeSelf);
	}
	
	public void ToggleFpsCounter()
	{
		FpsCounter.SetActive(!FpsCounter.activeSelf);
	}
}
