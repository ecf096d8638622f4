/*
 * Drops the car when the box named Wheel enters the trigger. The car's body becomes non-kinematic
 * so physics moves it, the invisible block is deactivated, a falling sound plays and the trigger
 * disables itself.
 */
using UnityEngine;

public class OrdealReleaseCar : MonoBehaviour
{
    public Rigidbody2D Car;
    public GameObject InvisibleBlock;
    public AudioSource Source;

    public SoundEffect SfxCarFalling;

    private void OnTriggerEnter2D(Collider2D objectInRange) {
        if (objectInRange.gameObject.CompareTag("Box")
            && objectInRange.gameObject.name.Equals("Wheel")) {
            Car.isKinematic = false;
            InvisibleBlock.SetActive(false);

            LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxCarFalling);
            this.collider2D.enabled = false;
        }
    }
}
