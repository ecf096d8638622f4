/*
 * Cycles particles and a trap collider on a timer. With the defaults, particles start after 4 s,
 * the trap turns on after 5 s, particles stop after 10 s, and after 11 s the trap turns off and
 * the clock resets. Start begins with both off.
 */
using UnityEngine;

public class ParticleSystemTimerBehaviour : MonoBehaviour
{
    public ParticleSystem Particles;
    public Collider2D Trap;

    public float CurrentTime;
    public float ParticleOn = 4;
    public float ParticleOnTrapOn = 5;
    public float ParticleOff = 10;
    public float ParticleOffTrapOff = 11;

    private void Start() {
        Particles.Stop();
        Trap.enabled = false;
    }

    private void Update() {
        CurrentTime += Time.deltaTime;

        // Thresholds are checked from latest to earliest, so only one phase acts per frame. The
        // clock resets only in the frame that turns the trap off.
        if (CurrentTime > ParticleOffTrapOff) {
            if (Trap.enabled) {
                Trap.enabled = false;
                CurrentTime = 0;
            }
        } else if (CurrentTime > ParticleOff) {
            if (Particles.isPlaying) {
                Particles.Stop();
            }
        } else if (CurrentTime > ParticleOnTrapOn) {
            if (!Trap.enabled) {
                Trap.enabled = true;
            }
        } else if (CurrentTime > ParticleOn) {
            if (!Particles.isPlaying) {
                Particles.Play();
            }
        }
    }
}
