/*
 * Cycles the camera background through random picks from Colors. It holds a colour for ColorTime
 * seconds, then blends to the next over TransitionTime, and one countdown switches between the two
 * phases.
 */
using System;
using UnityEngine;

public class BackgroundColorManager : MonoBehaviour
{
    public static BackgroundColorManager Instance;
    public Camera MainCamera;
    public Color[] Colors;

    public float ColorTime = 5.0f;
    public float TransitionTime = 5.0f;

    private int currentColorIndex = 0;
    private int nextColorIndex = 1;
    private float currentTime = 0.0f;

    public bool IsTransitioning = false;
    public Color CurrentColor;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
    }

    /// <summary>
    /// The timer starts at zero, so the first frame begins a transition from Colors[1]. Colors
    /// therefore needs at least two entries.
    /// </summary>
    private void Update()
    {
        currentTime -= Time.deltaTime;
        if (currentTime < 0.0f)
        {
            if (IsTransitioning)
            {
                IsTransitioning = false;
                currentTime = ColorTime;
            }
            else
            {
                IsTransitioning = true;
                currentTime = TransitionTime;
                currentColorIndex = nextColorIndex;
                nextColorIndex = UnityEngine.Random.Range(0, Colors.Length);
            }
        }

        if (IsTransitioning)
        {
            // The blend factor rises from 0 to 1 as the countdown falls; for example,
            // TransitionTime 5 with 2 s left gives 0.6.
            CurrentColor = Color.Lerp(Colors[currentColorIndex], Colors[nextColorIndex], 1.0f - currentTime / TransitionTime);
            Color cameraColor = CurrentColor;
            // Only the camera gets the lightened copy; CurrentColor keeps the plain blend.
            cameraColor.r += 0.1875f;
            cameraColor.g += 0.1875f;
            cameraColor.b += 0.1875f;
            MainCamera.backgroundColor = cameraColor;
        }
    }
}
