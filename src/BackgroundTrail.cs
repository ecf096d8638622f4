using UnityEngine;

/// <summary>
/// Background height trail; loading and GetY come entirely from BreadcrumbTrail.
/// </summary>
public class BackgroundTrail : BreadcrumbTrail<BackgroundBreadcrumb>
{
}
