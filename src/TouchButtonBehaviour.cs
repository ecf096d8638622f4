/*
 * Each frame, reports whether any touch lies inside a screen rectangle taken from the GUI
 * texture's pixel inset. It also reports whether a touch began there during this frame.
 */
using UnityEngine;

/// <summary>
/// Defines parameters of a sensitive area for touch commands.
/// </summary>
public class TouchButtonBehaviour : MonoBehaviour
{
    public bool HasButtonBeenPressed;
    public bool IsButtonStillPressed;

    private Rect TouchArea;

    void Start()
    {
        // The rectangle is captured once, so later changes to the pixel inset are not picked up.
        this.TouchArea = this.guiTexture.pixelInset;
    }

    void Update()
    {
        // Both flags are cleared every frame, so each one describes only the current frame's
        // touches.
        this.HasButtonBeenPressed = false;
        this.IsButtonStillPressed = false;

        int touchCount = Input.touchCount;
        if (touchCount > 0)
        {
            for (int i = 0; i < touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                if (this.TouchArea.Contains(touch.position))
                {
                    // The OR-assignment makes a single touch that began inside the area enough to
                    // set the flag, even when there are several touches.
                    this.HasButtonBeenPressed |= touch.phase == TouchPhase.Began;
                    this.IsButtonStillPressed = true;
                }
            }
        }
    }
}

public class ButtonBoundary
{
    public Vector2 min = Vector2.zero;

    public Vector2 max = Vector2.zero;
}
