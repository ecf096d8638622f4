/*
 * Zeroes this body's velocity when the character releases the box, and when a character still
 * holding it stops moving. It detects these changes by comparing LevelManager flags with the
 * previous physics step.
 */
using UnityEngine;

public class BreakOnRelease : MonoBehaviour
{
    private bool wasCharacterHoldingBox = false;
    private bool wasCharacterMoving = false;
    private Rigidbody2D myRigidbody;

    private void Awake()
    {
        myRigidbody = rigidbody2D;
    }

    public void FixedUpdate()
    {
        bool isHolding = LevelManager.Instance.IsCharacterHoldingBox;
        if (wasCharacterHoldingBox && !isHolding)
        {
            myRigidbody.velocity = Vector2.zero;
        }
        bool isMoving = LevelManager.Instance.IsCharacterMoving;

        if (isHolding && wasCharacterMoving && !isMoving)
        {
            myRigidbody.velocity = Vector2.zero;
        }

        // These values are stored last, so both checks above compare against the previous step.
        wasCharacterHoldingBox = isHolding;
        wasCharacterMoving = isMoving;
    }
}
