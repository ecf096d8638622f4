/*
 * When the Box-tagged object named Wheel enters, freezes the wheel rigidbody as kinematic and
 * plays the seated-man animation and the finale music. It also unlocks the wheelchair achievement,
 * then disables the trigger.
 */
using UnityEngine;

public class TriggerWheelChairAnimation : MonoBehaviour 
{
    public Rigidbody2D WheelRigidbody;
	public Animation   ManSeatingOnChair;

    private void OnTriggerEnter2D (Collider2D objectInRange)
    {
	    if (objectInRange.gameObject.CompareTag ("Box") && objectInRange.gameObject.name.Equals("Wheel"))
	    {
            this.WheelRigidbody.isKinematic = true;
			this.ManSeatingOnChair.Play();
			LevelManager.Instance.SoundSystem.PlayMusic(Music.FinalePartB);
            Steamworks.Instance.UnlockAchievement (Achievement.WheelChair);
            
            this.collider2D.enabled = false;
	    }
    }
}
