/*
 * Marks a point of the background height trail. Awake caches the transform and flattens z to 0,
 * and ordering by x lets the trail sort the markers left to right.
 */
using System;
using UnityEngine;

public class BackgroundBreadcrumb : MonoBehaviour, IComparable<BackgroundBreadcrumb>, ICachedTransform
{
	public Transform CachedTransform { get; private set; }

	void Awake()
	{
		CachedTransform = transform;
		CachedTransform.position = new Vector3(CachedTransform.position.x, CachedTransform.position.y, 0);
	}

	public int CompareTo(BackgroundBreadcrumb other)
	{
		var ownPosition = CachedTransform.position;
		return ownPosition.x.CompareTo(other.CachedTransform.position.x);
	}
}
