using UnityEngine;

/// <summary>
/// Update the current hint with new boxes, and overrides the rotation order.
/// </summary>
public class TriggerCurrentHint : MonoBehaviour
{
    public Sprite PanelA;
    public Sprite PanelB;
    public Sprite PanelC;

    [Range(1, 3)]
    public int PanelOrderA = 1;
    [Range(1, 3)]
    public int PanelOrderB = 2;
    [Range(1, 3)]
    public int PanelOrderC = 3;

    void OnTriggerEnter2D(Collider2D objectInRange)
    {
        if (objectInRange.CompareTag("Player"))
        {
            LevelManager.Instance.SetupCurrentHint(this.PanelA, this.PanelB, this.PanelC, this.PanelOrderA, this.PanelOrderB, this.PanelOrderC);

            this.collider2D.enabled = false;
        }
    }
}
