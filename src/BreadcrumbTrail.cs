/*
 * Merges the markers of the current level, and of the next one if given, into one list sorted by
 * x. It reads a height from them by linear interpolation. LoadTrail must run before GetY returns
 * anything but 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreadcrumbTrail<T>
where T : Component, ICachedTransform
{
	protected List<T> breadcrumbs;

	public void LoadTrail(GameObject currentLevel, GameObject nextLevel)
	{
		breadcrumbs = null;
		var currentBreadcrumbs = currentLevel.transform.GetComponentsInChildren<T>();
		T[] nextBreadcrumbs = null;
		if (nextLevel != null)
		{
			nextBreadcrumbs = nextLevel.transform.GetComponentsInChildren<T>();
		}

		if (currentBreadcrumbs != null)
		{
			if (nextBreadcrumbs == null)
			{
				breadcrumbs = new List<T>(currentBreadcrumbs);
			}
			else
			{
				breadcrumbs = new List<T>(currentBreadcrumbs.Length + nextBreadcrumbs.Length);
				breadcrumbs.AddRange(currentBreadcrumbs);
				breadcrumbs.AddRange(nextBreadcrumbs);
			}
			// Sort uses the markers' IComparable, which orders them by x; GetY and CameraTrail
			// rely on this order.
			breadcrumbs.Sort();
		}
	}

	public float GetY(float x)
	{
		if (breadcrumbs == null || breadcrumbs.Count == 0)
		{
			return 0;
		}

		if (breadcrumbs.Count == 1)
		{
			var breadcrumb = breadcrumbs[0];
			return breadcrumb.CachedTransform.position.y;
		}

		var enumerator = breadcrumbs.GetEnumerator();

		T backgroundBreadcrumb1 = null;
		T backgroundBreadcrumb2 = null;

		// Tracks the previous and current marker and stops at the first marker right of x. If none
		// is, the loop ends on the last pair.
		while (enumerator.MoveNext())
		{
			backgroundBreadcrumb1 = backgroundBreadcrumb2;
			backgroundBreadcrumb2 = enumerator.Current;

			if (backgroundBreadcrumb2.CachedTransform.position.x > x)
			{
				break;
			}
		}

		// x is left of every marker, so the first marker's height is used.
		if (backgroundBreadcrumb1 == null)
		{
			return backgroundBreadcrumb2.CachedTransform.position.y;
		}

		if (backgroundBreadcrumb1.CachedTransform.position.x > x && backgroundBreadcrumb2.CachedTransform.position.x > x)
		{
			return backgroundBreadcrumb1.CachedTransform.position.y;
		}

		if (backgroundBreadcrumb1.CachedTransform.position.x < x && backgroundBreadcrumb2.CachedTransform.position.x < x)
		{
			return backgroundBreadcrumb2.CachedTransform.position.y;
		}
		else
		{
			var newX = x - backgroundBreadcrumb1.CachedTransform.position.x;
			var denominatorX = backgroundBreadcrumb2.CachedTransform.position.x - backgroundBreadcrumb1.CachedTransform.position.x;
			var ratio = newX / denominatorX;

			// Example: markers at x 4 and 8 with heights 3 and 7, and x 6, give ratio 0.5 and
			// height 5.
			return backgroundBreadcrumb1.CachedTransform.position.y + ratio * (backgroundBreadcrumb2.CachedTransform.position.y - backgroundBreadcrumb1.CachedTransform.position.y);
		}
	}

	public void DrawTrail()
	{
	}
}
