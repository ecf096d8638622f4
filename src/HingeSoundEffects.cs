/*
 * Plays a creak when the hinge's connected body reverses its spin: SfxLeft when angular velocity
 * drops below -0.1, and SfxRight when it rises above 0.1.
 */
using UnityEngine;

public class HingeSoundEffects : MonoBehaviour
{
    public HingeJoint2D MyJoint;

    public SoundEffect SfxRight;
    public SoundEffect SfxLeft;

    private AudioSource myAudioSource;
    private Rigidbody2D targetObject;
    /// <summary>
    /// Remembers the last direction, so each sound plays once per reversal. Speeds within plus or
    /// minus 0.1 keep the current value. Because it starts false, a first swing with positive
    /// velocity makes no sound.
    /// </summary>
    private bool isGoingLeft;

    //===========

    // Use this for initialization
    void Start()
    {
        myAudioSource = GetComponent<AudioSource>();
        // MyJoint must have a connected body.
        targetObject = MyJoint.connectedBody.rigidbody2D;
    }

    void FixedUpdate()
    {
        float angularVelocity = targetObject.angularVelocity;

        if (angularVelocity < -0.1f)
        {
            if (!isGoingLeft)
            {
                isGoingLeft = true;

                LevelManager.Instance.SoundSystem.PlayFromCustomSource(myAudioSource, SfxLeft);
            }
        }
        else if (angularVelocity > 0.1f)
        {
            if (isGoingLeft)
            {
                isGoingLeft = false;

                LevelManager.Instance.SoundSystem.PlayFromCustomSource(myAudioSource, SfxRight);
            }
        }
    }
}
