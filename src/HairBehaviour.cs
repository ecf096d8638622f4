/*
 * Tilts this object about its local z axis from horizontal joystick input. It eases toward a lean
 * of up to -35 degrees while the input magnitude holds or grows, and eases back to zero more
 * slowly once the magnitude drops.
 */
using UnityEngine;

public class HairBehaviour : MonoBehaviour
{

    Transform myTransform;

    Vector3 currentRotation;

    private float previousInput;

    float currentDampingSpeed;

    void Awake()
    {
        myTransform = transform;
        currentRotation = myTransform.localRotation.eulerAngles;
    }

    void OnEnable()
    {
        // Clears any leftover lean so the piece starts upright each time it is enabled, while the
        // x and y angles captured in Awake are kept.
        currentRotation.z = 0;
        myTransform.localRotation = Quaternion.Euler(currentRotation);
    }

    void Update()
    {
        Vector2 input = InputController.GetJoystickInput();
        float absoluteInput = Mathf.Abs(input.x);

        // Input 0.6 after 0.4 targets -21 degrees over 0.5 s, and 0.3 after 0.6 releases toward 0
        // over 1 s. Both branches share one damping velocity.
        if (absoluteInput >= previousInput)
        {
            currentRotation.z = Mathf.SmoothDamp(currentRotation.z, (absoluteInput) * -35, ref currentDampingSpeed, 0.5f);
            previousInput = absoluteInput;
        }
        else
        {
            currentRotation.z = Mathf.SmoothDamp(currentRotation.z, 0, ref currentDampingSpeed, 1);
            previousInput = absoluteInput;
        }
        myTransform.localRotation = Quaternion.Euler(currentRotation);
    }
}
