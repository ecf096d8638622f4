/*
 * Switches the scene to its post-wheelchair state when the box named WheelChair enters the
 * trigger. It hides the bar, the knocking man, the intact sign, the worker and the fisherman. It
 * shows the bridge, the broken sign, the freed worker with shovel and crack, and the freed
 * fisherman. The trigger then disables itself, so the swap runs once.
 */
using UnityEngine;

public class OrdealDetectWheelChair : MonoBehaviour
{
    public GameObject Bar;
    public GameObject Bridge;

    public GameObject ManKnocking;

    public GameObject OriginalDiamondSign;
    public GameObject BrokenDiamondSign;

    public GameObject Worker;
    public GameObject WorkerFree;
    public GameObject WorkerShovel;
    public GameObject WorkerCrack;

    public GameObject Fisherman;
    public GameObject FishermanFree;

    private void OnTriggerEnter2D(Collider2D objectInRange) {
        if (objectInRange.gameObject.CompareTag("Box")
            && objectInRange.gameObject.name.Equals("WheelChair")) {
            Bar.SetActive(false);
            Bridge.SetActive(true);
            ManKnocking.SetActive(false);
            OriginalDiamondSign.SetActive(false);
            BrokenDiamondSign.SetActive(true);
            Worker.SetActive(false);
            WorkerFree.SetActive(true);
            WorkerShovel.SetActive(true);
            WorkerCrack.SetActive(true);
            Fisherman.SetActive(false);
            FishermanFree.SetActive(true);
            this.collider2D.enabled = false;
        }
    }
}
