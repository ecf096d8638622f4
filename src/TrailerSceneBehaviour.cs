/*
 * Moves its rigidbody at CameraSpeed on every physics step and fades a caption's alpha in Update.
 * ShowCaption raises the alpha from 0 to 1, and HideCaption lowers it from 1 to 0, each over the
 * given time. Start launches a coroutine that only waits five seconds.
 */
using System.Collections;
using UnityEngine;

public class TrailerSceneBehaviour : MonoBehaviour
{
#pragma warning disable 414

    public Vector2 CameraSpeed = new Vector2(-1, 0);

    public FaderBehaviour Fader;

    public GUIText Caption;

    private float fadingTime = 3.0f;

    private bool fadingOut = false;
    private bool fadingIn = false;
    private float fadingFactor = 0;
#pragma warning restore 414

    void Start()
    {
        StartCoroutine(this.PlayCaptions());
    }

    void Update()
    {
        if (fadingOut)
        {
            // The alpha rises by deltaTime/fadingTime each frame. With fadingTime 3 and 0.5-second
            // frames, it reaches 1 after six frames, and the clamp stops it there.
            this.fadingFactor = Mathf.Clamp01(fadingFactor + Time.deltaTime / this.fadingTime);
            this.Caption.color = new Color(1, 1, 1, this.fadingFactor);
            // Exact comparison works here because Clamp01 returns exactly 1 at the top.
            if (this.fadingFactor == 1)
            {
                Trace.Log(TracingOptions.Misc, "Fade out complete.");
                fadingOut = false;
            }
        }
        else if (fadingIn)
        {
            // Checked only when no raising fade is running. If both flags are set, this lowering
            // fade resumes once the raise finishes.
            this.fadingFactor = Mathf.Clamp01(fadingFactor - Time.deltaTime / this.fadingTime);
            this.Caption.color = new Color(1, 1, 1, this.fadingFactor);
            if (this.fadingFactor == 0)
            {
                Trace.Log(TracingOptions.Misc, "Fade in complete for caption.");
                fadingIn = false;
            }
        }
    }

    void FixedUpdate()
    {
        // With the default speed (-1, 0) and a 0.02-second step, the body moves 0.02 units left on
        // each step.
        this.rigidbody2D.MovePosition(
            this.rigidbody2D.position + this.CameraSpeed * Time.fixedDeltaTime);
    }

    IEnumerator PlayCaptions()
    {
        yield return new WaitForSeconds(5.0f);
    }

    public void ShowCaption(float fadingTime, string text)
    {
        this.Caption.text = text;
        this.fadingTime = fadingTime;
        Trace.Log(TracingOptions.Misc, "Fade out started for caption.");
        this.fadingFactor = 0;
        this.Caption.color = new Color(1, 1, 1, 0);
        // The fadingIn flag is not cleared here, so any lowering fade still pending continues
        // afterwards.
        this.fadingOut = true;
    }

    public void HideCaption(float fadingTime)
    {
        this.fadingTime = fadingTime;
        Trace.Log(TracingOptions.Misc, "Fade in started for caption.");
        this.fadingFactor = 1;
        this.Caption.color = new Color(1, 1, 1, 1);
        this.fadingIn = true;
    }
}
