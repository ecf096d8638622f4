/*
 * Keeps one Steam bridge alive across scenes through a static Instance set in Awake. Awake creates
 * the bridge and quits the application if LoadAssets returns true or the native bridge cannot be
 * found. Otherwise Initialize sets the flag that gates achievements and the per-frame Update, and
 * OnDestroy disposes the bridge.
 */
using UnityEngine;
using System;

public class Steamworks : MonoBehaviour, ISteamworks {
	static ISteamworks instance;
	SteamApi steam;
	
	bool isInitialized;

	public static ISteamworks Instance {
		get {
			return instance;
		}
	}
	
	public bool IsOverlayActive {
		get {
			return steam.IsOverlayActive;
		}
	}
	
	public void UnlockAchievement(Achievement achievementId) {
		if (isInitialized == false)
			return;
		
		Trace.Log (TracingOptions.Steam, "Unlocking achievement {0}", achievementId);
		steam.UnlockAchievement((int)achievementId);
	}
	
	public void OpenStorePage() {
		steam.OpenStorePage();
	}
	
	void Awake() {
		instance = this;
		DontDestroyOnLoad(this.gameObject);
		
		try {
			if(steam == null)
			{
				steam = new SteamApi();
			}
			// Application.Quit does not end this method, so this path still goes on to Initialize
			// below.
			if (steam.LoadAssets() == true) {
				Application.Quit ();
				Trace.LogError (TracingOptions.Steam, "Must restart now!");
			} else {
				Trace.LogError (TracingOptions.Steam, "Steam is up and running!");
			}
		} catch(EntryPointNotFoundException epnfe)
		{
			Trace.LogError (TracingOptions.Steam, "[Bridge] Could not find the specified method.\n{0}", epnfe);
			Application.Quit ();
			return;
		} catch (DllNotFoundException dllNotFound)
		{
			Trace.LogError (TracingOptions.Steam, "[Bridge] Could not load bridge! It's likely not in the correct location.\n{0}", dllNotFound);
			Application.Quit ();
			return;
		}

		isInitialized = steam.Initialize();	
		Trace.Log (TracingOptions.Steam, "Steam Initialized: {0}", isInitialized);
	}
	
	void Update() {
		if (isInitialized == false)
			return;
		
		steam.Update();
	}
	
	void OnDestroy() {
		if(null != steam) {
			steam.Dispose();
			steam = null;
		}
	}
}
