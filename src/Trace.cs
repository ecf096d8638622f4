/*
 * Provides category-filtered logging. The static calls format the message and pass it to Unity's
 * Debug log only when the given flags overlap the Options mask of one shared Trace, which is found
 * in the scene or created on first use.
 */
using UnityEngine;


/// <summary>
/// Each value is a separate bit, so categories combine with OR; for example, Camera | Sound = 65.
/// </summary>
[System.Flags]
public enum TracingOptions
{
	Camera = 1,
	Character = 2,
	StuntDouble = 4,
	StateMachine = 8,
	Ragdoll = 16,
	Puzzle = 32,
	Sound = 64,
	Steam = 128,
	LevelManager = 256,
	Misc = 512
}

public class Trace : MonoBehaviour
{
	#region Properties

	public TracingOptions Options;
	
	private static Trace instance;
	private static Trace Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<Trace>();
				if (instance == null)
				{
					instance = new GameObject("Trace").AddComponent<Trace>();
				}
			}

			return instance;
		}
	}
	#endregion

	#region Methods

	private void Awake()
	{
		instance = this;
		// Resets the mask to zero, replacing any earlier value, so every category stays silent
		// until Options is set again.
		Options = new TracingOptions();
	}
	
	public static void Log(TracingOptions option, string message, params object[] args)
	{
		// A nonzero AND logs the message if any one of the passed flags is enabled.
		if ((option & Instance.Options) != 0)
		{
			Debug.Log(string.Format(message, args));
		}
	}
	
	public static void LogWarning(TracingOptions option, string message, params object[] args)
	{
		if ((option & Instance.Options) != 0)
		{
			Debug.LogWarning(string.Format(message, args));
		}
	}
	
	public static void LogError(TracingOptions option, string message, params object[] args)
	{
		if ((option & Instance.Options) != 0)
		{
			Debug.LogError(string.Format(message, args));
		}
	}
	#endregion
}
