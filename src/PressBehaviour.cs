/*
 * Runs a crushing press that cycles down and up while the player or one of three named boxes is
 * under it. Trigger entries keep the first player and the first SolidBox, LeftBox and RightBox
 * seen. FixedUpdate tests each one against the horizontal window set in Start and starts a cycle
 * when the press sprite is at rest. It then lerps the sprite toward its target and, at the bottom,
 * decides who is killed or knocked. The press reverses at the bottom and stops once it is back
 * near zero.
 */
using UnityEngine;

public class PressBehaviour : MonoBehaviour
{
    public AudioSource Source;

    public SoundEffect SfxPress;

    /// <summary>
    /// Start adds these to this object's x only once, so moving the press afterwards does not move
    /// the window.
    /// </summary>
    public float LeftBoundaryOffset = -1.4f;
    public float RightBoundaryOffset = 1.4f;
    /// <summary>
    /// Half-widths extend each box both ways, so a box counts as under the press when any part
    /// overlaps the window, not only its center.
    /// </summary>
    public float SolidBoxHalfWidth = 1.5f;
    public float LeftBoxHalfWidth = 0.9f;
    public float RightBoxHalfWidth = 0.5f;
    public float DeltaPressForBlock = -0.8f;
    /// <summary>
    /// Local y the sprite descends to on every press stroke.
    /// </summary>
    public float DeltaPressForCharacter = -1.0f;
    /// <summary>
    /// Lerp factor per second. At 8 with a 0.02 s step, the sprite covers 16% of the remaining
    /// distance each physics step.
    /// </summary>
    public float PressSpeed = 8;

    /// <summary>
    /// Set from trigger entries. Of these, only character is ever reset, to null when the press
    /// kills it.
    /// </summary>
    private Transform pressSprite;
    private Transform character;
    private SolidBoxBehaviour solidBox;
    private Transform leftBox;
    private Transform rightBox;

    private bool isPressMoving = false;
    /// <summary>
    /// True by default and set back to true when the press stops, so each new cycle starts
    /// downward.
    /// </summary>
    private bool isPressDescending = true;

    private float leftBoundary;
    private float rightBoundary;

    private void Start() {
        // FindChild looks up a direct child named PressSprite, and FixedUpdate dereferences it
        // every step.
        pressSprite = this.transform.FindChild("PressSprite");

        leftBoundary = this.transform.position.x + LeftBoundaryOffset;
        rightBoundary = this.transform.position.x + RightBoundaryOffset;
    }

    private void FixedUpdate() {
        bool hasCharacter = false;
        if (character != null) {
            // The character counts only while its x is strictly inside the window. It has no
            // half-width, unlike the boxes.
            if (character.position.x > leftBoundary
                && character.position.x < rightBoundary) {
                hasCharacter = true;
            }
        }

        bool hasSolidBox = false;
        if (solidBox != null) {
            // With default offsets and the press at x 0, the window is -1.4 to 1.4. A solid box at
            // x 2.8 spans 1.3 to 4.3 and counts. At 3.0 it spans 1.5 to 4.5 and does not.
            if (solidBox.transform.position.x + SolidBoxHalfWidth > leftBoundary
                && solidBox.transform.position.x - SolidBoxHalfWidth < rightBoundary) {
                hasSolidBox = true;
            }
        }

        bool hasLeftBox = false;
        if (leftBox != null) {
            if (leftBox.transform.position.x + LeftBoxHalfWidth > leftBoundary
                && leftBox.transform.position.x - LeftBoxHalfWidth < rightBoundary) {
                hasLeftBox = true;
            }
        }

        bool hasRightBox = false;
        if (rightBox != null) {
            if (rightBox.transform.position.x + RightBoxHalfWidth > leftBoundary
                && rightBox.transform.position.x - RightBoxHalfWidth < rightBoundary) {
                hasRightBox = true;
            }
        }

        // If close to the press, activate it
        if (hasCharacter || hasSolidBox || hasLeftBox || hasRightBox) {
            // A cycle starts only within 0.1 of the rest height, so occupants arriving mid-stroke
            // don't restart it. While someone stays under the press, this re-arms it as it comes
            // back up, and it keeps cycling without stopping.
            if (Mathf.Abs(pressSprite.transform.localPosition.y) < 0.1f) {
                isPressDescending = true;
                isPressMoving = true;

                LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxPress);
            }
        }

        // Moves the press (down/up)
        if (isPressMoving) {
            Vector3 currentPosition = pressSprite.transform.localPosition;

            // 0 is the rest height used while ascending, and DeltaPressForCharacter is used while
            // descending.
            float targetY = 0;
            if (isPressDescending) {
                targetY = DeltaPressForCharacter;
            }

            // Lerp approaches the target without reaching it, which is why the checks below use a
            // 0.1 tolerance.
            currentPosition.y = Mathf.Lerp(currentPosition.y, targetY, PressSpeed * Time.fixedDeltaTime);
            pressSprite.transform.localPosition = new Vector3(currentPosition.x, currentPosition.y, currentPosition.z);

            // The press stops only on the way up. Snapping y to 0 lets the 0.1 start check above
            // pass next time.
            if (!isPressDescending && Mathf.Abs(currentPosition.y) < 0.1f) {
                Trace.Log(TracingOptions.Character, "Press stopped!");
                isPressMoving = false;
                isPressDescending = true;
                pressSprite.transform.localPosition = new Vector3(currentPosition.x, 0, currentPosition.z);
            }
            // If it is descending and near the target, make it ascend
            else if (Mathf.Abs(targetY - currentPosition.y) < .1f) {

                // Characters are killed

                if (hasCharacter && !hasSolidBox && !hasLeftBox && !hasRightBox) {
                    // A character under the press with none of the three boxes is always killed.
                    Trace.Log(TracingOptions.Puzzle, "Press killing character! Can't walk through alone.");
                    character.GetComponent<MortalBehaviour>().Kill();
                    character = null;
                } else {
                    // If the character should be pressed

                    bool characterKilled = false;

                    // This uses the remembered solid box whether or not it is under the press now.
                    // It applies only while no right box is known, and it kills a character
                    // standing right of the box's center.
                    if (hasCharacter && solidBox != null && rightBox == null) {
                        if (character.transform.position.x > solidBox.transform.position.x) {
                            Trace.Log(TracingOptions.Puzzle, "Press killing character! Need to solve the puzzle first.");
                            character.GetComponent<MortalBehaviour>().Kill();
                            character = null;
                            characterKilled = true;
                        }
                    }

                    // Once a right box is known, this replaces the solid-box test: a character
                    // right of the right box's center dies.
                    if (!characterKilled && hasCharacter && rightBox != null) {
                        if (character.transform.position.x > rightBox.transform.position.x) {
                            Trace.Log(TracingOptions.Puzzle, "Press killing character! Drag it properly.");
                            character.GetComponent<MortalBehaviour>().Kill();
                            character = null;
                            characterKilled = true;
                        }
                    }

                    // Solid box can be knocked down, not killed

                    if (!characterKilled && hasSolidBox) {
                        solidBox.Knock();
                    }
                }

                // Flipping sends the press back up toward 0.
                isPressDescending = !isPressDescending;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D objectInRange) {
        // Only the first player and the first box of each exact name are kept. A later player is
        // taken only after a kill clears the slot.
        if (character == null && objectInRange.gameObject.CompareTag("Player")) {
            character = objectInRange.gameObject.transform;
        }

        if (solidBox == null 
            && objectInRange.gameObject.CompareTag("Box") 
            && objectInRange.gameObject.name == "SolidBox") {
            solidBox = objectInRange.gameObject.GetComponent<SolidBoxBehaviour>();
        }

        if (leftBox == null 
            && objectInRange.gameObject.CompareTag("Box") 
            && objectInRange.gameObject.name == "LeftBox") {
            leftBox = objectInRange.gameObject.transform;
        }

        if (rightBox == null
            && objectInRange.gameObject.CompareTag("Box")
            && objectInRange.gameObject.name == "RightBox") {
            rightBox = objectInRange.gameObject.transform;
        }
    }

    /// <summary>
    /// Draws unit rays 3 units below the press. Yellow and green marks show the left box's extents
    /// and the window edges. The edges come from the offsets, so they are visible before Start
    /// runs.
    /// </summary>
    public void OnDrawGizmos() {
        if (leftBox != null) {
            Gizmos.color = Color.yellow;
            Gizmos.DrawRay(new Vector3(leftBox.transform.position.x + LeftBoxHalfWidth,
                this.transform.position.y - 3), Vector3.up);

            Gizmos.color = Color.green;
            Gizmos.DrawRay(new Vector3(leftBox.transform.position.x - LeftBoxHalfWidth,
                this.transform.position.y - 3), Vector3.up);
        }

        // Boundaries lines
        Gizmos.color = Color.yellow;
        Gizmos.DrawRay(new Vector3(this.transform.position.x + LeftBoundaryOffset, 
            this.transform.position.y - 3), Vector3.up);

        Gizmos.color = Color.green;
        Gizmos.DrawRay(new Vector3(this.transform.position.x + RightBoundaryOffset,
            this.transform.position.y - 3), Vector3.up);
    }
}
