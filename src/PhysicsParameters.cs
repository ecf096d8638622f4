/*
 * Remembers Unity's time settings at Awake. Reset restores them, and TurnOnSlowMotion scales
 * timeScale, fixedDeltaTime and maximumDeltaTime by 0.1. Compensator 10 then lets
 * DeltaTimeUnaffectedBySlowMotion return real-time deltas: a 0.0017 scaled delta under slow motion
 * reads as 0.017. The static members require an instance that has awakened.
 */
using UnityEngine;

/// <summary>
/// Stores physics parameters, resets them and allows us to change them during gameplay.
/// </summary>
public class PhysicsParameters : MonoBehaviour
{
	private float defaultTimeScale;
	private float defaultFixedDeltaTime;
	private float defaultMaximumDeltaTime;

	/// <summary>
	/// Stays 0 until Reset or TurnOnSlowMotion runs, so TimeStep reads 0 before then.
	/// </summary>
	private float currentFixedDeltaTime;
	private float compensator;

	private const float SlowMotionFactor = 0.1f;
	private const float NormalSpeedCompensator = 1f;
	private const float SlowMotionCompensator = 10f;

	private static PhysicsParameters instance;

	public static float TimeStep {
		get { return instance.currentFixedDeltaTime; }
	}

	public static float DeltaTimeUnaffectedBySlowMotion {
		get { return Time.deltaTime * instance.compensator; }
	}

	public static float DefaultTimeStep {
		get { return instance.defaultFixedDeltaTime; }
	}

	private void Awake() {
		instance = this;
		BackupPhysicsParameters();
	}

	public static void Reset() {
		instance.InternalReset();
	}

	public static void TurnOnSlowMotion() {
		instance.InternalTurnOnSlowMotion();
	}

	private void BackupPhysicsParameters() {
		this.defaultTimeScale = Time.timeScale;
		this.defaultFixedDeltaTime = Time.fixedDeltaTime;
		this.defaultMaximumDeltaTime = Time.maximumDeltaTime;
	}

	private void InternalReset() {
		Time.timeScale = this.defaultTimeScale;
		Time.fixedDeltaTime = this.defaultFixedDeltaTime;
		Time.maximumDeltaTime = this.defaultMaximumDeltaTime;

		this.currentFixedDeltaTime = Time.fixedDeltaTime;
		this.compensator = NormalSpeedCompensator;
	}

	private void InternalTurnOnSlowMotion() {
		// Calling this twice compounds the scale to 0.01, while the compensator stays 10.
		Time.timeScale *= SlowMotionFactor;		
		Time.fixedDeltaTime *= SlowMotionFactor;
		Time.maximumDeltaTime *= SlowMotionFactor;

		this.currentFixedDeltaTime = Time.fixedDeltaTime;
		this.compensator = SlowMotionCompensator;
	}
}
