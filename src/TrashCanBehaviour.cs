/*
 * Turns the trash can's elastic pin on or off on every physics step. A rigidbody mass of exactly 3
 * forces the pin off. Otherwise, the pin follows whether the OnAreaEnter and OnAreaExit messages
 * last reported the can as on the forklift.
 */
using UnityEngine;

/// <summary>
/// Simulates a trash can with its bucket attached to a forklift.
/// </summary>
public class TrashCanBehaviour : MonoBehaviour
{
    public Rigidbody2D ForkLift;

    public SpringJoint2D Elastic;

    public HingeJoint2D ElasticPin;

    private Rigidbody2D myRigidbody;

    private bool isOnForkLift;

    void Awake()
    {
        this.myRigidbody = this.rigidbody2D;
    }

    void FixedUpdate()
    {
        // The mass itself acts as the switch. The comparison is exact, so only a mass set to
        // exactly 3 selects this branch.
        if (this.myRigidbody.mass == 3f)
        {
            if (this.ElasticPin.enabled)
            {
                Trace.Log(TracingOptions.Puzzle, "Unlocking trash can while dragging.");

                // Keep the bucket always straight up while it's dragged by the box
                this.ElasticPin.enabled = false;
            }
        }
        else
        {
            // Each branch changes the pin only when its state differs, so every transition is
            // logged just once.
            if (this.isOnForkLift && !this.ElasticPin.enabled)
            {
                Trace.Log(TracingOptions.Puzzle, "Locking trash can.");

                this.ElasticPin.enabled = true;
            }
            else if (!this.isOnForkLift && this.ElasticPin.enabled)
            {
                Trace.Log(TracingOptions.Puzzle, "Unlocking trash can.");

                this.ElasticPin.enabled = false;
            }
        }
    }

    void OnAreaEnter()
    {
        this.isOnForkLift = true;
    }

    void OnAreaExit()
    {
        this.isOnForkLift = false;
    }

    void StraightUp()
    {
        // Resetting the rotation before freezing it leaves the body locked upright.
        this.myRigidbody.rotation = 0;
        this.myRigidbody.fixedAngle = true;
    }
}
