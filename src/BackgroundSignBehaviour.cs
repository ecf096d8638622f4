/*
 * Scrolls a background sign with parallax, keeps its height on the background trail, and recycles
 * it inside a window 10 units either side of the camera. Reset returns it to its original parent
 * and pose. Initialize detaches it and snaps it to the trail. After that, LateUpdate moves it by a
 * fraction of the camera's motion and wraps it to the opposite edge when it leaves the window.
 */
using System;
using UnityEngine;

public class BackgroundSignBehaviour : MonoBehaviour
{
    private const float LeftBoundary = -10f;
    private const float RightBoundary = +10.0f;

    private Transform myTransform;
    private SpriteRenderer spriteRendererSign;
    private SpriteRenderer spriteRendererPole;
    /// <summary>
    /// Starting at MinValue keeps the first LateUpdate from matching the camera x, so that update
    /// always runs.
    /// </summary>
    private float lastKnownViewerPosition = float.MinValue;
    private float initialVerticalOffset;
    private float verticalOffsetAccordingToPath;
    public float Tilt;

    private Transform originalParent;
    private Vector3 originalLocalPosition;
    private Quaternion originalLocalRotation;

    public float ParallaxFactor = 0.5f;
    private float previousViewerPosition;
    private Transform Viewer;

    private void Awake()
    {
        myTransform = transform;
        originalParent = myTransform.parent;
        originalLocalPosition = myTransform.localPosition;
        originalLocalRotation = myTransform.localRotation;
        Viewer = Camera.main.transform;
        // The original local y becomes a fixed height above the trail.
        initialVerticalOffset = originalLocalPosition.y;
    }

    private void Start()
    {
        spriteRendererSign = myTransform.GetComponent<SpriteRenderer>();
        if (myTransform.childCount > 0)
            spriteRendererPole = myTransform.GetChild(0).GetComponent<SpriteRenderer>();
    }

    public void Reset()
    {
        myTransform.parent = originalParent;
        myTransform.localRotation = originalLocalRotation;
        myTransform.localPosition = originalLocalPosition;
    }

    public void Initialize()
    {
        myTransform.parent = null;
        RecalculateAndSnap();
        // Resetting the previous camera x here keeps the next LateUpdate from applying camera
        // motion that happened before the sign was detached.
        previousViewerPosition = Viewer.position.x;
    }

    private void LateUpdate()
    {
        float viewerX = Viewer.position.x;
        // The sign stays put while the camera x is unchanged.
        if (lastKnownViewerPosition == viewerX) return;
        lastKnownViewerPosition = viewerX;

        float minX = viewerX + LeftBoundary;
        float maxX = viewerX + RightBoundary;
        float deltaViewer = viewerX - previousViewerPosition;
        previousViewerPosition = viewerX;
        // The sign moves by ParallaxFactor times the camera's step. For example, a camera step of
        // 2 with factor 0.5 moves the sign 1, so it falls 1 behind the camera.
        float targetX = myTransform.position.x + deltaViewer * ParallaxFactor;

        // A sign leaving on the left respawns just inside the right edge. It is shown with 90%
        // chance and, when shown, gets a new random tilt in ±Tilt.
        if (targetX < minX)
        {
            targetX = maxX - 1.0f;
            bool newEnabledState = UnityEngine.Random.value < 0.9f;
            if (newEnabledState != spriteRendererSign.enabled)
            {
                spriteRendererSign.enabled = newEnabledState;
            }
            if (spriteRendererPole != null)
            {
                spriteRendererPole.enabled = spriteRendererSign.enabled;
            }
            if (spriteRendererSign.enabled)
            {
                myTransform.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-Tilt, Tilt));
            }
        }
        else if (targetX > maxX)
        {
            // Passing the right edge wraps the sign just inside the left edge, and its visibility
            // and tilt stay as they were.
            targetX = minX + 1.0f;
        }

        RecalculateAndSnap(targetX);
    }

    public void RecalculateAndSnap(float x)
    {
        RecalculateOffset(x);
        SnapToOffset(x);
    }

    public void RecalculateAndSnap()
    {
        RecalculateAndSnap(myTransform.position.x);
    }

    private void RecalculateOffset(float x)
    {
        verticalOffsetAccordingToPath = initialVerticalOffset + BackgroundBehaviour.Instance.GetTrailY(x);
    }

    private void SnapToOffset(float x)
    {
        myTransform.position = new Vector3(x, verticalOffsetAccordingToPath, myTransform.position.z);
    }
}
