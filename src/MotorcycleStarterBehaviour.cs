/*
 * Each physics step until mounted, the prop is centered between the tires and its trigger is
 * enabled only while their gap is within range; a player staying inside the enabled trigger asks
 * the level manager to mount, and success deactivates everything.
 */
using UnityEngine;

public class MotorcycleStarterBehaviour : MonoBehaviour
{
    public Transform LeftTire;
    public Transform RightTire;
    public CircleCollider2D Trigger;

    public float MinDistance = 0.5f;
    public float MaxDistance = 1f;

    private Transform myTransform;

    void Awake()
    {
        myTransform = transform;
    }

    private bool isOnBike;
    void FixedUpdate()
    {
        if (!isOnBike)
        {
            myTransform.position = (LeftTire.position + RightTire.position) / 2;

            var distance = (RightTire.position - LeftTire.position).magnitude;
            // Both bounds are strict: with the defaults 0.5 and 1, a gap of 0.75 enables the
            // trigger, but a gap of exactly 1 disables it.
            if (distance > MinDistance && distance < MaxDistance) // Tires are attached to the axle.
            {
                Trigger.enabled = true;
            }
            else // Tires are far away from the axle.
            {
                Trigger.enabled = false;
            }
        }
    }

    public void OnTriggerStay2D(Collider2D objectInRange)
    {
        if (objectInRange.CompareTag("Player"))
        {
            // A false result leaves isOnBike false, so FixedUpdate keeps following the tires.
            isOnBike = LevelManager.Instance.RideBike(myTransform);

            if (isOnBike)
            {
                LevelManager.Instance.SoundSystem.PlayMusic(Music.Motorcycle);
                Steamworks.Instance.UnlockAchievement(Achievement.Motorcycle);

                LeftTire.gameObject.SetActive(false);
                RightTire.gameObject.SetActive(false);
                gameObject.SetActive(false);
            }
        }
    }
}
