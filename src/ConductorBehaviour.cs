/*
 * Jitters one point of an electric arc: each frame it has a 5% chance to move. It either toggles
 * between its start position and a set alternate one, or nudges itself randomly in the plane.
 */
using UnityEngine;

public class ConductorBehaviour : MonoBehaviour
{
	public Vector3 AlternatePosition = new Vector3(0f, 0f, 0f);
	public bool UseAlternatePosition;

	private Vector3 originalPosition;
	private bool alternating = true;

	// Use this for initialization
	void Start()
	{
		originalPosition = transform.localPosition;
		// Turns the inspector offset into an absolute local position by adding it to the start
		// position, where the gizmo shows it. The toggle in Update uses this absolute value.
		AlternatePosition = transform.localPosition + AlternatePosition;
	}

	// Update is called once per frame
	void Update()
	{
		if (Random.Range(0f, 1f) > 0.95f)
		{
			if (UseAlternatePosition)
			{
				transform.localPosition = alternating ? originalPosition : AlternatePosition;
				alternating = !alternating;
			}
			else
			{
				var position = transform.localPosition + Random.insideUnitSphere * 0.01f;
				position.z = 0f;
				transform.localPosition = position;
			}
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawWireSphere(transform.position, 0.02f);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position + AlternatePosition, 0.02f);
	}
}
