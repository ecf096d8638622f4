/*
 * Identifiers for achievements that can be unlocked, grouped by the game section that awards them.
 */
using UnityEngine;

public enum Achievement
{
	// Ambient
	Shark,
	Acid,
	
	// Motorcycle
	Motorcycle,
	ToxicGas,
	Umbrella,
	HotSurface,
	Explosion,
	Press,
	
	// Wheel Chair
	TrashCan,
	WheelChair,
	Taxi,
	MotorcycleAccident,
	UmbrellaClean,
	LastStreet,
	TheEnd,
}
