/*
 * Contract for objects that expose a stored Transform through a read-only property.
 */
using UnityEngine;

public interface ICachedTransform
{
	Transform CachedTransform{ get; }
}
