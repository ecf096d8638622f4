/*
 * Each knock turns on the next crack sprite in array order; knocks after the last one do nothing.
 */
using UnityEngine;

public class WorkerMeltingBehaviour : MonoBehaviour
{
    public SpriteRenderer[] Cracks;

    private int currentCrack;

    private void OnKnock()
    {
        if (this.currentCrack < this.Cracks.Length)
        {
            this.Cracks[this.currentCrack].enabled = true;
            this.currentCrack++;
        }
    }
}
