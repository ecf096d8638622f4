/*
 * Shows a ledge-impact effect on roughly one call in ten: debris pieces jump to the contact point,
 * a coroutine drops them one after another, dust particles are emitted, and a second coroutine
 * resets and hides every piece three seconds later. Both coroutines work on the shared Rubbles
 * array, which must hold at least four entries.
 */
using UnityEngine;

public class Rubble : MonoBehaviour
{
    /// <summary>
    /// The transform component cache.
    /// </summary>
    private Transform myTransform;


    public void Play(Vector3 contactPosition)
    {
        // Only generate rubbles  sometimes
        if (Random.Range(0, 10) == 7)
        {
            // Move ourselves to where the collision occured.
            myTransform.position = contactPosition;

            // Play the rubble sound.
            LevelManager.Instance.SoundSystem.PlayRubble();

            // Every piece is activated and stacked at the same offset point; which ones actually
            // fall is decided later by the release coroutine.
            foreach (Transform rubble in Rubbles)
            {
                // Activate it.
                rubble.gameObject.SetActive(true);

                // Offset it slightly.
                rubble.position = myTransform.position + ledgeOffset;
            }

            StartCoroutine(WaitAndReleaseRubbles());

            // Play the dust animation.
            Dust.Emit(25 + Random.Range(0, 10));
            StartCoroutine(WaitAndHideRubbles());
        }
    }

    /// <summary>
    /// A slight offset to fake that the rubbles are hanging from the ledge.
    /// </summary>
    private readonly Vector3 ledgeOffset = new Vector3(-0.1f, -0.1f, 0.0f);

    public ParticleSystem Dust;
    public Transform[] Rubbles;

    private System.Collections.IEnumerator WaitAndReleaseRubbles()
    {
        // This draws 0 to 3. Piece 3 always falls, and each higher draw also frees piece 2, then
        // 1, then 0, so a draw of 1 drops two pieces.
        int maxRubbles = Random.Range(0, 4);

        if (maxRubbles > 2)
        {
            Rubbles[0].GetComponent<SpriteRenderer>().enabled = true;
            Rubbles[0].rigidbody2D.isKinematic = false;
        }

        yield return new WaitForSeconds(0.05f);

        if (maxRubbles > 1)
        {
            Rubbles[1].GetComponent<SpriteRenderer>().enabled = true;
            Rubbles[1].rigidbody2D.isKinematic = false;
        }

        yield return new WaitForSeconds(0.05f);

        if (maxRubbles > 0)
        {
            Rubbles[2].GetComponent<SpriteRenderer>().enabled = true;
            Rubbles[2].rigidbody2D.isKinematic = false;
        }

        yield return new WaitForSeconds(0.05f);

        Rubbles[3].GetComponent<SpriteRenderer>().enabled = true;
        Rubbles[3].rigidbody2D.isKinematic = false;
    }

    private System.Collections.IEnumerator WaitAndHideRubbles()
    {
        yield return new WaitForSeconds(3);

        foreach (Transform rubble in Rubbles)
        {
            // Making pieces kinematic, stopping them and putting them back at local zero leaves
            // them ready for the next Play.
            rubble.rigidbody2D.isKinematic = true;
            rubble.rigidbody2D.velocity = Vector3.zero;
            rubble.localPosition = Vector3.zero;
            rubble.GetComponent<SpriteRenderer>().enabled = false;

            rubble.gameObject.SetActive(false);
        }
    }

    private void Awake()
    {
        myTransform = transform;
    }
}
