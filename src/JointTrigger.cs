/*
 * When the player enters, it makes the target body dynamic and sets new angle limits on the hinge.
 * It can also turn on the motor and disable its own trigger.
 */
using UnityEngine;

public class JointTrigger : MonoBehaviour 
{
	public HingeJoint2D TargetJoint;
	public GameObject TargetGameObject;
		
	public float MinAngle;
	public float MaxAngle;
	
	public bool SelfDestruct;
	public bool EnableMotor;
	
	void OnTriggerEnter2D(Collider2D collider)
	{
	 	if(collider.gameObject.tag == "Player")
		{
			TargetGameObject.rigidbody2D.isKinematic = false;
			
			// The limits are built fresh, so both bounds come only from MinAngle and MaxAngle.
			JointAngleLimits2D limits = new JointAngleLimits2D();
			limits.max = MaxAngle;
			limits.min = MinAngle;
			TargetJoint.limits = limits;
			
			if (EnableMotor)
				TargetJoint.useMotor = true;
			
			if (SelfDestruct)
				collider2D.enabled = false;
	 	}
	}
	
}
