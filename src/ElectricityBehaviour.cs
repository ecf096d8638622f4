/*
 * Draws an arc as a line through the ConductorBehaviour children of ConductorParent. While
 * conducting it refreshes the vertices every frame, so the jittering conductors animate the line,
 * and it emits sparks at random conductors. The switch turns it on and off through StartConducting
 * and StopConducting.
 */
using System;
using UnityEngine;

public class ElectricityBehaviour : MonoBehaviour
{
	public bool IsConducting;
	public Transform ConductorParent;
	public ParticleSystem Sparks;

	private LineRenderer ElectricityRenderer;
	private ConductorBehaviour[] conductors;

	void Start()
	{
		Initialize();
	}

	void Update()
	{
		if (IsConducting)
		{
			int i = 0;
			foreach (var conductor in conductors)
			{
				ElectricityRenderer.SetPosition(i++, conductor.transform.position);

				// Range with ints excludes the maximum, so this is a 1-in-1000 chance per
				// conductor per frame.
				if (UnityEngine.Random.Range(0, 1000) == 735)
				{
					Sparks.transform.position = conductor.transform.position;
					Sparks.Emit(15);
				}
			}
		}
	}

	private void Initialize()
	{
		ElectricityRenderer = GetComponent<LineRenderer>();
		ElectricityRenderer.renderer.sortingLayerName = "Middleground";
		ElectricityRenderer.sortingOrder = 150;
		// Includes inactive children, which the loop below then activates.
		conductors = ConductorParent.GetComponentsInChildren<ConductorBehaviour>(true);
		var i = 0;

		ElectricityRenderer.SetVertexCount(conductors.Length);
        foreach (var conductor in conductors)
		{
			conductor.gameObject.SetActive(true);
			ElectricityRenderer.SetPosition(i++, conductor.transform.position);
		}
		
		ElectricityRenderer.enabled = IsConducting;
	}

	public void StartConducting()
	{
		IsConducting = true;
		ElectricityRenderer.enabled = true;
	}

	public void StopConducting()
	{
		IsConducting = false;
		ElectricityRenderer.enabled = false;
	}
}
