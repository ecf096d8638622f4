/*
 * Contract for reading overlay state, unlocking an Achievement value and opening the store page.
 */
using UnityEngine;

public interface ISteamworks
{
	bool IsOverlayActive{get;}
	void UnlockAchievement(Achievement achievementId);
	void OpenStorePage();
}
