/*
 * Moves the camera after the level's active target and runs full-screen fades. Each LateUpdate
 * interpolates the target between physics steps and asks a CameraTrail for the framing height and
 * look-ahead at that x. It then moves according to the mode: Tracking eases in slowly and locks
 * into Dolly when close, Dolly follows tightly, and Freehand chases the target itself after it
 * leaves the trail's vertical band. A child FadeoutSprite fades to black and calls a stored
 * callback, or fades back to clear. CameraSettings holds the framing values the trail supplies.
 */
using UnityEngine;
using System;

public class CameraMan : MonoBehaviour
{
    /// <summary>
    /// This is the default fade-out duration in seconds. It is also the minimum time in Freehand
    /// before that mode can end by itself.
    /// </summary>
    private const float DefaultFadeoutSpeed = 4.0f;

    public float HorizontalVelocity = 8.0f;
    public float VerticalVelocity = 8.0f;

    public delegate void OnFadingCompletedCallback();
    public OnFadingCompletedCallback OnFadingCompleted;

    public Transform MainTarget;
    public Transform SecondaryTarget;

    public CameraMode Mode = CameraMode.Tracking;
    private SpriteRenderer fadeoutSprite;
    private bool fadingOut = false;
    private bool fadingIn = false;
    private float fadingFactor = 0.0f;
    private float dollyTargetX;
    private float dollyTargetY;
    private float secondsInFreehandMode = 0.0f;
    private Transform myTransform;
    private Vector3 currentPositionCache = Vector3.zero;
    private float currentFadeoutSpeed = DefaultFadeoutSpeed;


    private CameraTrail trail = new CameraTrail();
    private Vector3 previousPosition = Vector3.zero;
    /// <summary>
    /// The trail fills this object in place every frame.
    /// </summary>
    private CameraSettings currentCameraSettings = new CameraSettings();

    private void Awake()
    {
        myTransform = transform;
        currentPositionCache.z = myTransform.position.z;
        // Awake needs a child named FadeoutSprite that has a SpriteRenderer.
        fadeoutSprite = myTransform.Find("FadeoutSprite").GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
    }

    private void FixedUpdate()
    {
        // FixedUpdate runs before the physics step moves the target, so this is the start point
        // for interpolation in LateUpdate.
        previousPosition = LevelManager.Instance.ActiveTarget.position;
    }

    private void LateUpdate()
    {
        // While the game is paused, the camera neither moves nor fades.
        if (InputController.IsPaused) return;
        float deltaTime = PhysicsParameters.DeltaTimeUnaffectedBySlowMotion;

        Vector3 position = myTransform.position;
        Vector3 targetPosition = LevelManager.Instance.ActiveTarget.position;

        // This is the fraction of a fixed step since the last physics step. For example, a 0.02
        // step with 0.005 s elapsed gives 0.25, a quarter of the way from the previous to the
        // current target x.
        float interpolationFactor = (Time.time - Time.fixedTime) / Time.fixedDeltaTime;
        float currentTargetX = Mathf.Lerp(previousPosition.x, targetPosition.x, interpolationFactor);
        float positionY;
        trail.GetCameraSettings(currentTargetX, currentCameraSettings, out positionY);
        float positionX = currentTargetX + currentCameraSettings.LookAheadOffset + 0.3f;

        if (currentCameraSettings.UseLimits)
        {
            // The limits are offsets from the trail height; for example, limits 2.5 and -3 at
            // trail y 10 give a band from 7 to 12.
            float maxLimit = positionY + currentCameraSettings.MaxHorizontalLimit;
            float minLimit = positionY + currentCameraSettings.MinHorizontalLimit;

            if (targetPosition.y > maxLimit || targetPosition.y < minLimit)
            {
                // Only a locked Dolly camera drops to Freehand. A Tracking camera keeps easing
                // toward the trail even while the target is outside the band.
                if (Mode == CameraMode.Dolly)
                {
                    Trace.Log(TracingOptions.Camera, "CameraMann::Crossing out boundary.");
                    Mode = CameraMode.Freehand;
                    secondsInFreehandMode = 0.0f;
                }
            }
            else
            {
                // Back inside the band, Freehand returns to Tracking and its timer restarts.
                if (Mode != CameraMode.Dolly && Mode != CameraMode.Tracking)
                {
                    Trace.Log(TracingOptions.Camera, "CameraMann::Returning into boundary.");
                    Mode = CameraMode.Tracking;
                    secondsInFreehandMode = 0.0f;
                }
            }
        }

        // Freehand also ends by itself after more than 4 s, once the camera is within 0.1 of the
        // trail framing point on both axes.
        if (Mode == CameraMode.Freehand && secondsInFreehandMode > DefaultFadeoutSpeed && Mathf.Abs(positionX - position.x) < 0.1f && Mathf.Abs(positionY - position.y) < 0.1f)
        {
            Trace.Log(TracingOptions.Camera, "CameraMann::Restoring Dolly mode.");
            Mode = CameraMode.Tracking;
        }

        if (Mode == CameraMode.Freehand)
        {
            // Freehand aims at the target's real position rather than the trail framing, at a
            // tenth of the configured speed.
            positionX = Mathf.Lerp(position.x, targetPosition.x, HorizontalVelocity * deltaTime * 0.1f);
            positionY = Mathf.Lerp(position.y, targetPosition.y, VerticalVelocity * deltaTime * 0.1f);
            secondsInFreehandMode += deltaTime;
        }
        else if (Mode == CameraMode.Tracking)
        {
            positionX = Mathf.Lerp(position.x, positionX, 0.1f * HorizontalVelocity * deltaTime);
            positionY = Mathf.Lerp(position.y, positionY, 0.1f * VerticalVelocity * deltaTime);
            // Once a frame moves less than 0.05 on both axes, tracking has settled and locks into
            // Dolly.
            if (Mathf.Abs(positionX - position.x) < 0.05f && Mathf.Abs(positionY - position.y) < 0.05f)
            {
                Trace.Log(TracingOptions.Camera, "CameraMann::Locked in Dolly mode.");
                Mode = CameraMode.Dolly;
            }
        }
        else if (Mode == CameraMode.Dolly)
        {
            // Dolly uses ten times Tracking's factor. Mathf.Lerp clamps the factor at 1, so the
            // camera snaps when speed*deltaTime reaches 1.
            positionX = Mathf.Lerp(position.x, positionX, HorizontalVelocity * deltaTime);
            positionY = Mathf.Lerp(position.y, positionY, VerticalVelocity * deltaTime);
        }
        currentPositionCache.x = positionX;
        currentPositionCache.y = positionY;

        myTransform.position = currentPositionCache;

        if (fadingOut)
        {
            // Alpha rises by deltaTime/currentFadeoutSpeed, so at speed 4 a fade-out takes 4 s of
            // time unaffected by slow motion.
            fadingFactor = Mathf.Clamp01(fadingFactor + deltaTime / currentFadeoutSpeed);
            fadeoutSprite.color = new Color(0.0f, 0.0f, 0.0f, fadingFactor);
            if (fadingFactor == 1.0f)
            {
                Trace.Log(TracingOptions.Camera, "Fade out complete.");
                fadingOut = false;
                // The callback given to FadeOut runs here once, when alpha reaches 1.
                OnFadingCompleted();
            }
        }
        else if (fadingIn)
        {
            // A fade-in takes 5 s no matter what fade-out speed was used.
            fadingFactor = Mathf.Clamp01(fadingFactor - deltaTime / 5.0f);
            fadeoutSprite.color = new Color(0.0f, 0.0f, 0.0f, fadingFactor);
            if (fadingFactor == 0.0f)
            {
                Trace.Log(TracingOptions.Camera, "Fade in complete.");
                fadingIn = false;
                fadeoutSprite.renderer.enabled = false;
            }
        }
    }

    public void FadeOut(OnFadingCompletedCallback onFadingCompleted)
    {
        FadeOut(DefaultFadeoutSpeed, onFadingCompleted);
    }

    public void FadeOut(float fadeoutSpeed, OnFadingCompletedCallback onFadingCompleted)
    {
        currentFadeoutSpeed = fadeoutSpeed;
        OnFadingCompleted = onFadingCompleted;
        Trace.Log(TracingOptions.Camera, "Fade out started.");
        fadeoutSprite.enabled = true;
        fadeoutSprite.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        fadingOut = true;
    }

    public void FadeIn()
    {
        Trace.Log(TracingOptions.Camera, "Fade in started.");
        // Starting a fade-in also resets the mode to Tracking, so the camera eases back onto the
        // trail.
        Mode = CameraMode.Tracking;
        fadeoutSprite.enabled = true;
        fadingFactor = 1.0f;
        fadingIn = true;
    }

    public void ReloadTrail(GameObject currentLevel, GameObject nextLevel)
    {
        trail.LoadTrail(currentLevel, nextLevel);
    }

    public void OnDrawGizmos()
    {
        trail.DrawUpperMargin();
        trail.DrawLowerMargin();
    }
}

/// <summary>
/// Framing values for a point on the trail: look-ahead, whether the vertical band applies, the
/// band's offsets and zoom.
/// </summary>
[Serializable]
public class CameraSettings
{
    /// <summary>
    /// Default is one shared instance, and RestoreDefault copies its fields rather than sharing it.
    /// </summary>
    public static readonly CameraSettings Default = new CameraSettings();

    public float LookAheadOffset = 0.0f;
    public bool UseLimits = true;
    public float MaxHorizontalLimit = 2.5f;
    public float MinHorizontalLimit = -3.0f;
    public float Zoom = 4.0f;

    public void Blend(CameraSettings initialSettings, CameraSettings targetSettings, float blendingFactor)
    {
        // Each float is blended linearly; for example, look-ahead 0 to 2 at factor 0.25 gives 0.5.
        // UseLimits is not blended and always comes from initialSettings.
        LookAheadOffset = initialSettings.LookAheadOffset + blendingFactor * (targetSettings.LookAheadOffset - initialSettings.LookAheadOffset);
        UseLimits = initialSettings.UseLimits;
        MaxHorizontalLimit = initialSettings.MaxHorizontalLimit + blendingFactor * (targetSettings.MaxHorizontalLimit - initialSettings.MaxHorizontalLimit);
        MinHorizontalLimit = initialSettings.MinHorizontalLimit + blendingFactor * (targetSettings.MinHorizontalLimit - initialSettings.MinHorizontalLimit);
        Zoom = initialSettings.Zoom + blendingFactor * (targetSettings.Zoom - initialSettings.Zoom);
    }

    public void Set(CameraSettings targetSettings)
    {
        LookAheadOffset = targetSettings.LookAheadOffset;
        UseLimits = targetSettings.UseLimits;
        MaxHorizontalLimit = targetSettings.MaxHorizontalLimit;
        MinHorizontalLimit = targetSettings.MinHorizontalLimit;
        Zoom = targetSettings.Zoom;
    }

    public void RestoreDefault()
    {
        Set(Default);
    }
}
