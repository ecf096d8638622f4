/*
 * Shows the frame rate averaged over each updateInterval in the attached GUIText, coloured red
 * below 10, yellow below 30 and green otherwise. Without a GUIText it disables itself.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;
	
	private float accum = 0; 
	private int frames = 0; 
	private float timeleft;
	
	void Start ()
	{
		if( !this.guiText) {
			this.enabled = false;
			return;
		}
		
		this.timeleft = this.updateInterval;	
	}
	
	void Update ()
	{
		this.timeleft -= Time.deltaTime;
		// Dividing timeScale by the scaled deltaTime gives the real frame rate. For example, 0.02
		// second frames at timeScale 1 each add 50, so the window average reads 50.
		this.accum += Time.timeScale/Time.deltaTime;
		++this.frames;
		
		if(this.timeleft <= 0.0) {
			float fps = this.accum / this.frames;
			this.guiText.text = System.String.Format ("{0:F2} FPS", fps);
			
			if(fps < 10f)
				this.guiText.material.color = Color.red;
			else if(fps < 30f)
				this.guiText.material.color = Color.yellow;
			else
				this.guiText.material.color = Color.green;
			this.timeleft = this.updateInterval;
			this.accum = 0f;
			this.frames = 0;
		}
	}
}
