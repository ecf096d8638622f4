/*
 * At wake-up, moves the object to the origin and stretches its GUITexture to cover the whole
 * screen.
 */
using UnityEngine;

public class Vignette : MonoBehaviour 
{
    void Awake ()
    {
        this.transform.position = Vector3.zero;
        this.guiTexture.pixelInset = new Rect ( 0f, 0f, Screen.width, Screen.height);
    }
}
