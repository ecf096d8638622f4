/*
 * Runs a puzzle in which acid gas melts a sign. While the named trash-can box is inside the
 * trigger and AcidCloud plays, exposure time accumulates and melting particles run. Past 3.5
 * seconds the cracks appear, the Block collider opens, rubble, a sound and the worker's animations
 * play, and an achievement unlocks.
 */
using System;
using UnityEngine;

public class MeltingSignBehaviour : MonoBehaviour {
	public AudioSource Source;
	public SoundEffect SfxBreaking;
	public Transform TrashCan;
	public ParticleSystem AcidCloud;
	public ParticleSystem MeltingCloud;
	public Collider2D Block;

	public Animation Worker;
	
	public SpriteRenderer CrackPlate;
	public SpriteRenderer CrackLeft;
	public SpriteRenderer CrackRight;
	
	bool isTrashCanInPosition;
	/// <summary>
	/// Accumulated across separate stays and never reset, so interrupted exposures still add up.
	/// </summary>
	float timeUnderGas;
	
	void Update() {
		// CrackPlate.enabled doubles as the "already melted" flag; once melting triggers, nothing
		// accumulates.
		if (this.isTrashCanInPosition && this.AcidCloud.isPlaying && !this.CrackPlate.enabled) {
			this.timeUnderGas += Time.deltaTime;

			if (!this.MeltingCloud.isPlaying) {
				this.MeltingCloud.Play();
			}
		}

		// Melting enables CrackPlate, so this runs once and the achievement unlocks once.
		if (!this.CrackPlate.enabled && this.timeUnderGas > 3.5f) {
			this.TriggerMeltingAnimation();
			Steamworks.Instance.UnlockAchievement(Achievement.TrashCan);
		}
	}
	
	void OnTriggerEnter2D(Collider2D objectInRange) {
		GameObject collidedObject = objectInRange.gameObject;
		// Only a Box-tagged object whose name equals the TrashCan object's name counts.
		if (collidedObject.CompareTag("Box") && collidedObject.name.Equals(this.TrashCan.name)) {
			Trace.Log (TracingOptions.Puzzle, "Trash can in position.");
			this.isTrashCanInPosition = true;
		}
	}

	void OnTriggerExit2D(Collider2D objectInRange) {
		GameObject collidedObject = objectInRange.gameObject;
		if (collidedObject.CompareTag("Box") && collidedObject.name.Equals(this.TrashCan.name)) {
			Trace.Log (TracingOptions.Puzzle, "Trash can out of position.");

			this.isTrashCanInPosition = false;
		}
	}
	
	private void TriggerMeltingAnimation()
	{
		this.CrackPlate.enabled = true;
		this.CrackLeft.enabled = true;
		this.CrackRight.enabled = true;
		this.Block.enabled = false;

		this.MeltingCloud.Stop();
		LevelManager.Instance.Rubble.Play(this.CrackRight.transform.position);
		LevelManager.Instance.SoundSystem.PlayFromCustomSource(this.Source, this.SfxBreaking);

		this.Worker.Play("MeltingWaving");
		this.Worker.PlayQueued("MeltingReallyWaving");
	}
}
