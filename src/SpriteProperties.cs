using UnityEngine;

[ExecuteInEditMode]
public class SpriteProperties : MonoBehaviour {
	public Vector3 EulerRotation;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        EulerRotation = transform.rotation.eulerAngles;
	}
}
