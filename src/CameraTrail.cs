/*
 * Looks up camera height and settings for a horizontal position from the sorted markers that
 * BreadcrumbTrail loads.
 */
using UnityEngine;

public class CameraTrail : BreadcrumbTrail<CameraBreadcrumb>
{
	/// <summary>
	/// No markers gives y 0 and default settings, and one marker gives its own values. Otherwise it
	/// walks marker pairs until the right marker reaches x or the last pair is reached. Left of all
	/// markers uses the first, right of all uses the last, and in between it interpolates both.
	/// </summary>
	public void GetCameraSettings(float x, CameraSettings camSettings, out float y)
	{
		if (breadcrumbs == null || breadcrumbs.Count == 0)
		{
			y = 0;
			camSettings.RestoreDefault();
			return;
		}

		if (breadcrumbs.Count == 1)
		{
			var breadcrumb = breadcrumbs[0];
			y = breadcrumb.CachedTransform.position.y;
			camSettings.Set(breadcrumb.CameraSettings);
			return;
		}

		var index = 0;
		var b1 = breadcrumbs[index];
		var b2 = breadcrumbs[index + 1];

		while (b2.transform.position.x < x && index < breadcrumbs.Count - 2)
		{
			index++;
			b1 = breadcrumbs[index];
			b2 = breadcrumbs[index + 1];
		}

		if (b1.CachedTransform.position.x > x && b2.CachedTransform.position.x > x)
		{
			y = b1.CachedTransform.position.y;
			camSettings.Set(b1.CameraSettings);
		}
		else if (b1.CachedTransform.position.x < x && b2.CachedTransform.position.x < x)
		{
			y = b2.CachedTransform.position.y;
			camSettings.Set(b2.CameraSettings);
		}
		else
		{
			var newX = x - b1.CachedTransform.position.x;
			var denominatorX = b2.CachedTransform.position.x - b1.CachedTransform.position.x;
			// Example: markers at (0, 2) and (10, 6) with x 5 give ratio 0.5, y 4 and an even
			// blend.
			var ratio = newX / denominatorX;

			y = b1.CachedTransform.position.y + ratio * (b2.CachedTransform.position.y - b1.CachedTransform.position.y);
			camSettings.Blend(b1.CameraSettings, b2.CameraSettings, ratio);
		}
	}

	public void DrawUpperMargin()
	{
	}

	public void DrawLowerMargin()
	{
	}
}
