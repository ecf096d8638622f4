/*
 * Sets off an explosion once, when the box named like ExplosiveBox enters this trigger. It
 * launches that box upward and throws BoxA and BoxB away from a point 3 units below it. It then
 * emits particles, plays a sound and hits the character through LevelManager. Finally it disables
 * its own collider, so it cannot fire again.
 */
using UnityEngine;

public class ExplosiveZoneBehaviour : MonoBehaviour 
{
	public AudioSource Source;
	public SoundEffect SfxExplosion;

	public Transform ExplosiveBox;
	public Transform BoxA, BoxB;

	public ParticleSystem ExplosionEffect;
	public float ExplosiveImpulse = 2.0f;

	static readonly Vector3 ExplosionEffectOffset = new Vector3(0.0f, -0.5f, 0.0f);

	void OnTriggerEnter2D(Collider2D objectInRange)
	{
		if ((objectInRange.gameObject.CompareTag("Box") && objectInRange.gameObject.name == ExplosiveBox.name))
		{
			Trace.Log(TracingOptions.Puzzle, "Boom!");

			Vector2 explosionOrigin = ExplosiveBox.position;
			explosionOrigin.y -= 3f;

			ExplosiveBox.rigidbody2D.velocity = Vector2.up * ExplosiveImpulse;

			// The speed grows with distance from that point: at impulse 2, a box 2 units to its
			// right gets an x speed of 4.
			BoxA.rigidbody2D.velocity = ((Vector2)BoxA.position - explosionOrigin) * ExplosiveImpulse;
			BoxB.rigidbody2D.velocity = ((Vector2)BoxB.position - explosionOrigin) * ExplosiveImpulse;

			ExplosionEffect.transform.position = ExplosiveBox.position + ExplosionEffectOffset;
			ExplosionEffect.Emit(10);

			LevelManager.Instance.SoundSystem.PlayFromCustomSource(Source, SfxExplosion);

		
			LevelManager.Instance.HitCharacterWithExplosion(explosionOrigin, ExplosiveImpulse);

			// Disable collider
			collider2D.enabled = false;
		}
	}
}
