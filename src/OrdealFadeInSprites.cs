/*
 * Fades a set of sprites toward opaque once a trigger fires: the WheelChair box when
 * DetectWheelChair is set, otherwise the player. The trigger only sets a flag and disables itself,
 * and Update then raises the shared alpha and writes the same color to every sprite.
 */
using UnityEngine;

public class OrdealFadeInSprites : MonoBehaviour
{
    public SpriteRenderer[] AllSprites;
    public bool DetectWheelChair = true;

    private bool fading = false;
    /// <summary>
    /// RGB stays 0, so the sprites are tinted black as they appear.
    /// </summary>
    private Color currentColor = new Color(0, 0, 0, 0);

    private void Update() {
        if (fading && currentColor.a < 0.99f) {
            // With a small t, SmoothStep moves alpha only part of the way each frame, and the 0.99
            // cutoff ends the updates just short of 1.
            currentColor.a = Mathf.SmoothStep(currentColor.a, 1, Time.deltaTime * 4.5f);
            foreach(SpriteRenderer spriteRenderer in AllSprites) {
                spriteRenderer.color = currentColor;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D objectInRange) {
        if(DetectWheelChair) {
            if (objectInRange.gameObject.CompareTag("Box")
                && objectInRange.gameObject.name.Equals("WheelChair")) {
                fading = true;
                this.collider2D.enabled = false;
            }
        } else {
            if (objectInRange.gameObject.CompareTag("Player")) {
                fading = true;
                this.collider2D.enabled = false;
            }
        }
    }
}
