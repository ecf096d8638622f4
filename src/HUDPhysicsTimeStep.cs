 using UnityEngine;
 
 public class HUDPhysicsTimeStep : MonoBehaviour
 {
 
 	// Update is called once per frame
 	void Update ()
 	{
 		guiText.text = string.Format("{0:F2} FixedDeltaTime, {1:F2} DeltaTime", Time.fixedDeltaTime, (1000.0F * Time.deltaTime));
  
 	}
 
 }
