/*
 * Holds a rope's setup values and its charge state. TurnOn and TurnOff flip the charge, which
 * RopeLink reads through IsCharged when CanConductElectricity is set.
 */
using UnityEngine;

public class Rope : MonoBehaviour
{
    public bool IsCharged { get { return isCharged; } }

    public int NumberOfLinks = 20;

    public GameObject StartPrefab;
    public GameObject LinkPrefab;
    public GameObject EndPrefab;

    public Vector2 LinkPositionOffset;

    public bool CanConductElectricity;

    //--------------------------------------------------------------------
    // States
    private bool isCharged;

    public void TurnOn()
    {
        isCharged = true;
    }

    public void TurnOff()
    {
        isCharged = false;
    }
}
