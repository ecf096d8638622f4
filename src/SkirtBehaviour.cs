/*
 * Leans this object about its local z axis by up to -15 degrees in proportion to horizontal
 * joystick magnitude, easing over about a second and resetting upright whenever it is enabled.
 */
using UnityEngine;

public class SkirtBehaviour : MonoBehaviour {

    Transform myTransform;

    Vector3 currentRotation;

    float currentDampingSpeed;

    void Awake() {
        myTransform = transform;
        currentRotation = myTransform.localRotation.eulerAngles;
    }

    void OnEnable() {
        currentRotation.z = 0;
        myTransform.localRotation = Quaternion.Euler(currentRotation);
    }

    void Update() {
        Vector2 input = InputController.GetJoystickInput();

        currentRotation.z = Mathf.SmoothDamp(currentRotation.z, Mathf.Abs(input.x) * -15, ref currentDampingSpeed, 1);
        myTransform.localRotation = Quaternion.Euler(currentRotation);
    }
}
