/*
 * Marks a point of the camera trail with the CameraSettings that CameraTrail picks or blends
 * there. Awake caches the transform and flattens z, and comparing by x lets the trail sort
 * markers.
 */
using System;
using UnityEngine;

public class CameraBreadcrumb : MonoBehaviour, IComparable<CameraBreadcrumb>, ICachedTransform
{
	public CameraSettings CameraSettings = new CameraSettings();
	public Transform CachedTransform { get; private set; }

	void Awake()
	{
		CachedTransform = transform;
		CachedTransform.position = new Vector3(CachedTransform.position.x, CachedTransform.position.y, 0);
	}

	public int CompareTo(CameraBreadcrumb other)
	{
		var ownPosition = CachedTransform.position;
		return ownPosition.x.CompareTo(other.CachedTransform.position.x);
	}
}
