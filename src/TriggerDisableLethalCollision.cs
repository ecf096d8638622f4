/*
 * Declares an empty behaviour with no fields or trigger handling.
 */
using UnityEngine;

public class TriggerDisableLethalCollision : MonoBehaviour
{
}
