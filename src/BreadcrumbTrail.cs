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
			return breadcrumbs[0].CachedTransform.position.y;
		}

		var enumerator = breadcrumbs.GetEnumerator();

		T previousBreadcrumb = null;
		T currentBreadcrumb = null;

		// Tracks the previous and current marker and stops at the first marker right of x. If none
		// is, the loop ends on the last pair.
		while (enumerator.MoveNext())
		{
			previousBreadcrumb = currentBreadcrumb;
			currentBreadcrumb = enumerator.Current;

			if (currentBreadcrumb.CachedTransform.position.x > x)
			{
				break;
			}
		}

		// x is left of every marker, so the first marker's height is used.
		if (previousBreadcrumb == null)
		{
			return currentBreadcrumb.CachedTransform.position.y;
		}

		if (previousBreadcrumb.CachedTransform.position.x > x && currentBreadcrumb.CachedTransform.position.x > x)
		{
			return previousBreadcrumb.CachedTransform.position.y;
		}

		if (previousBreadcrumb.CachedTransform.position.x < x && currentBreadcrumb.CachedTransform.position.x < x)
		{
			return currentBreadcrumb.CachedTransform.position.y;
		}
		else
		{
			var newX = x - previousBreadcrumb.CachedTransform.position.x;
			var denominatorX = currentBreadcrumb.CachedTransform.position.x - previousBreadcrumb.CachedTransform.position.x;
			var ratio = newX / denominatorX;

			// Example: markers at x 4 and 8 with heights 3 and 7, and x 6, give ratio 0.5 and
			// height 5.
			return previousBreadcrumb.CachedTransform.position.y + ratio * (currentBreadcrumb.CachedTransform.position.y - previousBreadcrumb.CachedTransform.position.y);
		}
	}

	public void DrawTrail()
	{
	}
}
