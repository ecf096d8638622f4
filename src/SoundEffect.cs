/*
 * Serializable clip settings: target player state, looping, volume and pitch.
 */
using UnityEngine;

[System.Serializable]
public class SoundEffect {
	public AudioClip Clip;
	public PlayerState TargetState;
	public bool IsLoop;
	public float Volume = 1f;
    public float Pitch = 1f;
}
