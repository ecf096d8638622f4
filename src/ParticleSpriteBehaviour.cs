/*
 * Sets the attached particle system renderer's sorting layer and order on Start, in edit mode as
 * well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleSpriteBehaviour : MonoBehaviour
{
    public int SortingOrder;
    public string SortingLayer = "Background";

    public void Start()
    {
        particleSystem.renderer.sortingLayerName = SortingLayer;
        particleSystem.renderer.sortingOrder = SortingOrder;
    }
}
