/*
 * Each frame clears the joystick value, then sets it from any touch inside the rectangle read once
 * at Start from the GUI texture's pixel inset: its offset from the centre over half the size,
 * clamped to -1..1.
 */
using UnityEngine;

/// <summary>
/// On-screen joystick: the touch's offset from the centre of its area, -1..1 on each axis.
/// </summary>
public class TouchInputBehaviour : MonoBehaviour
{
    public Vector2 position;

    private Rect TouchArea;

    void Start()
    {
        this.TouchArea = this.guiTexture.pixelInset;
    }

    void Update()
    {
        this.position = Vector2.zero;

        int touchCount = Input.touchCount;
        // With several touches in the area, the last one in Input's order wins.
        for (int i = 0; i < touchCount; i++)
        {
            var touchPosition = Input.GetTouch(i).position;
            if (this.TouchArea.Contains(touchPosition))
            {
                var offset = touchPosition - this.TouchArea.center;
                this.position = new Vector2(
                    Mathf.Clamp(offset.x / (this.TouchArea.width / 2), -1f, 1f),
                    Mathf.Clamp(offset.y / (this.TouchArea.height / 2), -1f, 1f));
            }
        }
    }
}
