/*
 * Represents one rope link, with flags for which sides can be climbed or grabbed, and kills a
 * character attached to it while its rope is charged. Start caches the parent Rope only when that
 * rope conducts electricity. Update then checks every frame whether the rope is charged and
 * whether the link holds extra children.
 */
using UnityEngine;

public class RopeLink : MonoBehaviour
{
    /// <summary>
    /// KillCharacterIfNecessary only scans a link that has more children than this.
    /// </summary>
    public const int DefaultNumberOfLinks = 3;

    public RopeLink UpperLink;
    public RopeLink LowerLink;
	
	// Used to indicate whether or not the link is a ledge, and what sides can be climbed
	public bool CanClimbUp;
	public bool CanClimbDown;
	
	// Indicate whether or not the player can grab this link to climb
	public bool CanGrab = true;
	
	// This value is used mostly for debug purposes. Helps identifying when a ledge should or should not be grabbed
	public int Id;
    
	//--------------------------------------------
	// References
	
    private Transform myTransform;
	
	private Rope parentRope;

    //--------------------------------------------

    void Awake()
    {


    }

    // Use this for initialization
    void Start()
    {
        myTransform = transform;

		// Start requires the link to have a parent transform. A missing or non-conducting Rope
		// leaves parentRope null, which turns the kill check off for good.
		Rope associatedRope = myTransform.parent.GetComponent<Rope>();
		
		// If the parent rope exists, and it can conduct electricity...
		if (associatedRope != null && associatedRope.CanConductElectricity)
		{
			parentRope = associatedRope;
		}
    }

    // Update is called once per frame
    void Update()
    {
        KillCharacterIfNecessary();
    }

     public void OnDrawGizmos()
    {

        DistanceJoint2D joint = GetComponent<DistanceJoint2D>();

        Gizmos.color = Color.green;
        // Requires a DistanceJoint2D on the link. Green marks its anchor and yellow its connected
        // anchor, and a red sphere marks links with CanClimbUp off.
        Gizmos.DrawWireSphere(transform.position + (Vector3)joint.anchor, 0.01f);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position + (Vector3)joint.connectedAnchor, 0.01f);
		
		if (!CanClimbUp)
		{
	        Gizmos.color = Color.red;
	        Gizmos.DrawSphere(transform.position, 0.1f);
		}
    }

    //--------------------------------------------

    private void KillCharacterIfNecessary()
    {
        // With 3 children nothing happens. With 4, the children are scanned and only the first
        // MortalBehaviour found is killed.
        if (parentRope != null && parentRope.IsCharged && myTransform.childCount > DefaultNumberOfLinks)
        {
            Trace.Log(TracingOptions.Puzzle, "Character caught in the electrified rope!");

            for (int i = 0; i < myTransform.childCount; i++)
            {
                MortalBehaviour character = myTransform.GetChild(i).GetComponent<MortalBehaviour>();

                if (character != null)
                {
                    character.Kill();
                    break;
                }
            }
        }
    }
}
