/*
 * Tracks an acid level that slowly drains and grows with each particle entering the bucket. It
 * shows up to three level sprites and runs a lethal cloud while the level is 3 or more.
 */
using UnityEngine;

/// <summary>
/// Attached to the bucket of the trash can and mostly handles collisions.
/// </summary>
public class TrashCanBucketBehaviour : MonoBehaviour
{
    public ParticleSystem AcidCloud;

    public SpriteRenderer AcidLevel01;
    public SpriteRenderer AcidLevel02;
    public SpriteRenderer AcidLevel03;

    public float acidLevel;

    public AudioSource Source;

    public SoundEffect SfxDrop;

    public SoundEffect SfxAcidBurst;

    void Start()
    { }

    void Update()
    {
        if (acidLevel > 0)
        {
            // The level drains by 0.015 per second. Going from 3.4 to below 3 takes about 27
            // seconds.
            acidLevel -= 0.015f * Time.deltaTime;
        }

        if (acidLevel >= 3 && !AcidCloud.isPlaying)
        {
            AcidCloud.Play();
            // The burst sound plays only when the cloud goes from stopped to playing, not on every
            // frame.
            LevelManager.Instance.SoundSystem.PlayFromCustomSource(this.Source, this.SfxAcidBurst);
        }
        else if (acidLevel < 3 && AcidCloud.isPlaying)
        {
            AcidCloud.Stop();
        }

        // The thresholds add up: at level 2.5 the first two sprites are shown and the third is
        // hidden.
        if (acidLevel >= 3)
            AcidLevel03.enabled = true;
        else AcidLevel03.enabled = false;

        if (acidLevel >= 2)
            AcidLevel02.enabled = true;
        else AcidLevel02.enabled = false;

        if (acidLevel >= 1)
            AcidLevel01.enabled = true;
        else AcidLevel01.enabled = false;
    }

    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        var go = objectInRange.gameObject;
        if (go.CompareTag("Player"))
        {
            // The player is killed only while the cloud is actually playing.
            if (AcidCloud.isPlaying)
                LevelManager.Instance.KillByPoison();
        }

        if (go.CompareTag("Particle"))
        {
            // Drops are accepted only below 3, but each adds 0.5, so the level can reach at most
            // 3.4. For example, 2.9 becomes 3.4.
            if (acidLevel < 3)
            {
                acidLevel += 0.5f;
                LevelManager.Instance.SoundSystem.PlayFromCustomSource(this.Source, this.SfxDrop);
            }
        }
    }
}
