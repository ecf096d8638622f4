/*
 * Builds a sign's border and fill from tile prefabs centred on the local origin, with the size
 * given in tiles, then reshapes its polygon collider and moves its two ledges to match. Reset
 * picks the thick or thin tile set, along with the matching default collider points and ledge
 * positions. It removes the tiles of an earlier call, lays out the edge rows and columns, the
 * inner grid and the four corners, then offsets each collider point and ledge. Generate only
 * calls Reset, which Unity also calls when the component is reset in the editor.
 */
using UnityEngine;

public class ConfigurableTileSign : MonoBehaviour 
{
	public enum BorderType
	{
		Default,
		Thin
	}

#pragma warning disable 0219, 0414
	static readonly Vector3 originalLeftLedgePosition = new Vector3(-1.37f, 1.37f, 0);
	static readonly Vector3 originalRightLedgePosition = new Vector3(1.37f, 1.37f, 0);

	static readonly Vector3 originalThinBorderLeftLedgePosition = new Vector3(-1.41f, 1.39f, 0);
	static readonly Vector3 originalThinBorderRightLedgePosition = new Vector3(1.41f, 1.39f, 0);

	/// <summary>
	/// Collider points for a 1 by 1 sign, in this order: top left, top right, right shoulder,
	/// bottom right, bottom left, left shoulder. Reset shifts each point outwards by half the extra
	/// size.
	/// </summary>
	static readonly Vector2[] originalColliderPoints = 
	{
		new Vector2(-1.271f, 1.427f), new Vector2(1.271f, 1.427f), new Vector2(1.463f, 1.25f),
		new Vector2(1.463f, -1.45f), new Vector2(-1.463f,-1.45f), new Vector2(-1.463f, 1.25f) 
	};

	static readonly Vector2[] originalThinBorderColliderPoints = 
	{
		new Vector2(-1.3f, 1.48f), new Vector2(1.3f, 1.48f), new Vector2(1.52f, 1.28f),
		new Vector2(1.52f, -1.45f), new Vector2(-1.52f, -1.45f), new Vector2(-1.52f, 1.28f) 
	};
#pragma warning restore 0219, 0414

	public GameObject CenterTile;
	/// <summary>
	/// Each tile set needs at least three prefabs: index 0 for the corners, 1 for the top and
	/// bottom edges, and 2 for the left and right edges.
	/// </summary>
	public GameObject[] ThickTiles;
	public GameObject[] ThinTiles;

	public BorderType Type;

	/// <summary>
	/// Counted in tiles. The loops compare an int index with these floats, so a fractional size
	/// rounds the tile count up: a width of 2.5 gives 3 edge tiles.
	/// </summary>
	public Vector2 Size = new Vector2(1.0f, 1.0f);

	//======
	private Vector2[] DefaultColliderPoints 
	{
		get { return Type == BorderType.Thin ? originalThinBorderColliderPoints : originalColliderPoints; }
	}

	private Vector3 DefaultLeftLedgePosition
	{
		get { return Type == BorderType.Thin ? originalThinBorderLeftLedgePosition : originalLeftLedgePosition; }
	}

	private Vector3 DefaultRightLedgePosition
	{
		get { return Type == BorderType.Thin ? originalThinBorderRightLedgePosition : originalRightLedgePosition; }
	}

	public void Reset() 
	{
		float width = Size.x;
		float height = Size.y;

		// Tiles are clones of the prefabs; those of an earlier call go before the new set is built.
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			if (transform.GetChild(i).name.EndsWith("(Clone)"))
			{
				DestroyImmediate(transform.GetChild(i).gameObject);
			}
		}

		GameObject[] tiles = ThickTiles;

		if (Type == BorderType.Thin)
		{
			tiles = ThinTiles;
		}

		if (width > 0)
		{
			// Tiles are one unit wide. For width 3 the edge tiles sit at x = -1, 0 and 1. With
			// height 2 the top row sits at y = 1.5 and the bottom row at -1.5, and the bottom
			// copies are turned 180 degrees about z.
			Vector3 hPositionA = new Vector3(0.5f - 0.5f * width, 0.5f + 0.5f * height, 0);
			Vector3 hPositionB = new Vector3(0.5f - 0.5f * width, -0.5f - 0.5f * height, 0);
			
			for (int i = 0; i < width; i++)
			{
				GameObject hBorderA = (GameObject)Instantiate(tiles[1], Vector3.zero, Quaternion.identity);
				hBorderA.transform.parent = transform;
				hBorderA.transform.localPosition = hPositionA;
				
				GameObject hBorderB = (GameObject)Instantiate(tiles[1], Vector3.zero, Quaternion.Euler(0, 0, 180));
				hBorderB.transform.parent = transform;
				hBorderB.transform.localPosition = hPositionB;
				
				hPositionA.x++;
				hPositionB.x++;
			}
		}
		
		if (height > 0)
		{
			// Columns start at the top inner row and step down. With width 3 and height 2 they sit
			// at x = -2 and 2, with y = 0.5 and then -0.5; the right column is turned 180 degrees.
			Vector3 vPositionA = new Vector3(-0.5f - 0.5f * width, -0.5f + 0.5f * height, 0);
			Vector3 vPositionB = new Vector3(0.5f + 0.5f * width, -0.5f + 0.5f * height, 0);
		
			for (int i = 0; i < height; i++)
			{
				GameObject vBorderA = (GameObject)Instantiate(tiles[2], Vector3.zero, Quaternion.identity);
				vBorderA.transform.parent = transform;
				vBorderA.transform.localPosition = vPositionA;
				
				GameObject vBorderB  = (GameObject)Instantiate(tiles[2], Vector3.zero, Quaternion.Euler(0, 0, 180));
				vBorderB.transform.parent = transform;
				vBorderB.transform.localPosition = vPositionB;
				
				vPositionA.y--;
				vPositionB.y--;
			}
		}
		
		if (width > 0 || height > 0)
		{			
			for (int i = 0; i < width; i++)
			{
				for (int j = 0; j < height; j++)
				{
					GameObject InnerTile = (GameObject)Instantiate(CenterTile, Vector3.zero, Quaternion.identity);
					InnerTile.transform.parent = transform;
					// Column i, row j. For width 3 and height 2 the grid covers x from -1 to 1 and
					// y at 0.5 and -0.5, which fills the area inside the edges.
					InnerTile.transform.localPosition = new Vector3(i + 0.5f - 0.5f * width, -j - 0.5f + 0.5f * height, 0);
				}
			}
		}
		
		GameObject TopLeftTile = (GameObject)Instantiate(tiles[0], Vector3.zero, Quaternion.identity);
		TopLeftTile.transform.parent = transform;
		// Corners sit one tile beyond the edges, at plus or minus (w+1)/2 and plus or minus
		// (h+1)/2. The other three corners reuse the same prefab, mirrored or rotated to face
		// their own corner.
		TopLeftTile.transform.localPosition = new Vector3(-0.5f - 0.5f * width, 0.5f + 0.5f * height, 0);
		
		GameObject TopRightTile = (GameObject)Instantiate(tiles[0], Vector3.zero, Quaternion.Euler(0, 180, 0));
		TopRightTile.transform.parent = transform;
		TopRightTile.transform.localPosition = new Vector3(0.5f + 0.5f * width, 0.5f + 0.5f * height, 0);

		GameObject BottomLeftTile = (GameObject)Instantiate(tiles[0], Vector3.zero, Quaternion.Euler(0, 180, 180));
		BottomLeftTile.transform.parent = transform;
		BottomLeftTile.transform.localPosition = new Vector3(-0.5f - 0.5f * width, -0.5f - 0.5f * height, 0);
		
		GameObject BottomRightTile = (GameObject)Instantiate(tiles[0], Vector3.zero, Quaternion.Euler(0, 0, 180));
		BottomRightTile.transform.parent = transform;
		BottomRightTile.transform.localPosition = new Vector3(0.5f + 0.5f * width, -0.5f - 0.5f * height, 0);
		
		// The sign's 2D collider must be a PolygonCollider2D, or this cast throws.
		PolygonCollider2D polygonCollider = (PolygonCollider2D)collider2D;
		polygonCollider.points = DefaultColliderPoints;
		
		Vector2[] polygonPoints = polygonCollider.points;
		
		// Each point moves by half the size beyond one tile: (w-1)/2 sideways and (h-1)/2 up or
		// down. A 1 by 1 sign therefore keeps the defaults. Width 3 moves the right points 1 unit
		// right and the left points 1 unit left.
		polygonPoints[0] += new Vector2(0.5f - 0.5f * width, -0.5f + 0.5f * height);
		polygonPoints[1] += new Vector2(-0.5f + 0.5f * width, -0.5f + 0.5f * height);
		polygonPoints[2] += new Vector2(-0.5f + 0.5f * width, -0.5f + 0.5f * height);
		polygonPoints[3] += new Vector2(-0.5f + 0.5f * width, +0.5f - 0.5f * height);
		polygonPoints[4] += new Vector2(0.5f - 0.5f * width, +0.5f - 0.5f * height);
		polygonPoints[5] += new Vector2(0.5f - 0.5f * width, -0.5f + 0.5f * height);
		
		polygonCollider.points = polygonPoints;
		
		// Requires children at Ledges/Left_Ledge and Ledges/Right_Ledge. They get the same shift
		// as the top corners of the collider.
		Transform leftLedgeTransform = transform.FindChild("Ledges/Left_Ledge");
		Transform rightLedgeTransform = transform.FindChild("Ledges/Right_Ledge");
		
		leftLedgeTransform.localPosition = DefaultLeftLedgePosition + new Vector3(0.5f - 0.5f * width, -0.5f + 0.5f * height, 0);
		rightLedgeTransform.localPosition = DefaultRightLedgePosition + new Vector3(-0.5f + 0.5f * width, -0.5f + 0.5f * height, 0);
	}

	//================
	public void Generate()
	{
		Reset();
	}
}
