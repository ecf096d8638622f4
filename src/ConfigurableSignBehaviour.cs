/*
 * Resizes a sign built from nine sprite tiles, a six-point polygon collider and two ledge
 * children. Reset puts every tile back to a one-unit layout and loads the default collider for the
 * chosen border style. It then stretches the middle and edge tiles and moves edges, corners,
 * collider points and ledges outward by half the extra size. Generate runs the same steps.
 */
using UnityEngine;

public class ConfigurableSignBehaviour : MonoBehaviour
{
	/// <summary>
	/// Ledge and collider defaults for Size 1 by 1; UseStraightBorders selects the second set.
	/// </summary>
	private static readonly Vector3 originalLeftLedgePosition = new Vector3(-1.37f, 1.37f, 0);
	private static readonly Vector3 originalRightLedgePosition = new Vector3(1.37f, 1.37f, 0);
	private static readonly Vector3 originalStraightBorderLeftLedgePosition = new Vector3(-1.41f, 1.39f, 0);
	private static readonly Vector3 originalStraightBorderRightLedgePosition = new Vector3(1.41f, 1.39f, 0);

	private static readonly Vector2[] originalColliderPoints = new[]
	{
		new Vector2(-1.271f, 1.427f),
		new Vector2(1.271f, 1.427f),
		new Vector2(1.463f, 1.25f),
		new Vector2(1.463f, -1.45f),
		new Vector2(-1.463f, -1.45f),
		new Vector2(-1.463f, 1.25f)
	};

	private static readonly Vector2[] originalStraightBorderColliderPoints = new[]
	{
		new Vector2(-1.3f, 1.48f),
		new Vector2(1.3f, 1.48f),
		new Vector2(1.53f, 1.28f),
		new Vector2(1.53f, -1.45f),
		new Vector2(-1.53f, -1.45f),
		new Vector2(-1.53f, 1.28f)
	};

	private Vector2[] DefaultColliderPoints
	{
		get
		{
			return UseStraightBorders ? originalStraightBorderColliderPoints : originalColliderPoints;
		}
	}

	private Vector3 DefaultLeftLedgePosition
	{
		get
		{
			return UseStraightBorders ? originalStraightBorderLeftLedgePosition : originalLeftLedgePosition;
		}
	}

	private Vector3 DefaultRightLedgePosition
	{
		get
		{
			return UseStraightBorders ? originalStraightBorderRightLedgePosition : originalRightLedgePosition;
		}
	}

	public bool UseStraightBorders;
	public Vector2 Size = new Vector2(1, 1);

	/// <summary>
	/// Unity also calls this as its Reset message when the component is added or reset in the
	/// inspector. Every tile is rebuilt from fixed defaults, so repeated calls never accumulate
	/// stretching.
	/// </summary>
	public void Reset()
	{
		var originalMiddleTile = new TileInfo { OriginalPosition = Vector3.zero, OriginalRotation = Quaternion.identity };
		var originalTopTile = new TileInfo { OriginalPosition = new Vector3(0, 1, 0), OriginalRotation = Quaternion.identity };
		// Side, bottom and corner tiles are turned in steps of 90 degrees about z.
		var originalLeftTile = new TileInfo { OriginalPosition = new Vector3(-1, 0, 0), OriginalRotation = Quaternion.Euler(0, 0, 90) };
		var originalRightTile = new TileInfo { OriginalPosition = new Vector3(1, 0, 0), OriginalRotation = Quaternion.Euler(0, 0, 270) };
		var originalBotTile = new TileInfo { OriginalPosition = new Vector3(0, -1, 0), OriginalRotation = Quaternion.Euler(0, 0, 180) };
		var originalTopLeftTile = new TileInfo { OriginalPosition = new Vector3(-1, 1, 0), OriginalRotation = Quaternion.identity };
		var originalTopRightTile = new TileInfo { OriginalPosition = new Vector3(1, 1, 0), OriginalRotation = Quaternion.Euler(0, 0, 270) };
		var originalBotLeftTile = new TileInfo { OriginalPosition = new Vector3(-1, -1, 0), OriginalRotation = Quaternion.Euler(0, 0, 90) };
		var originalBotRightTile = new TileInfo { OriginalPosition = new Vector3(1, -1, 0), OriginalRotation = Quaternion.Euler(0, 0, 180) };

		// These child names must exist; a missing one leaves Transform null and its Reset below
		// throws.
		originalMiddleTile.Transform = transform.FindChild("Sprite_Middle");
		originalTopTile.Transform = transform.FindChild("Sprite_Top");
		originalLeftTile.Transform = transform.FindChild("Sprite_Left");
		originalRightTile.Transform = transform.FindChild("Sprite_Right");
		originalBotTile.Transform = transform.FindChild("Sprite_Bottom");
		originalTopLeftTile.Transform = transform.FindChild("Sprite_Left_Top");
		originalTopRightTile.Transform = transform.FindChild("Sprite_Right_Top");
		originalBotLeftTile.Transform = transform.FindChild("Sprite_Left_Bottom");
		originalBotRightTile.Transform = transform.FindChild("Sprite_Right_Bottom");

		originalMiddleTile.Reset();
		originalTopTile.Reset();
		originalLeftTile.Reset();
		originalRightTile.Reset();
		originalBotTile.Reset();
		originalTopLeftTile.Reset();
		originalTopRightTile.Reset();
		originalBotLeftTile.Reset();
		originalBotRightTile.Reset();

		((PolygonCollider2D)collider2D).points = DefaultColliderPoints;

		originalMiddleTile.Transform.localScale = Size;

		// This is the extra size beyond one unit per axis, and Size 1 by 1 keeps the default
		// layout. The middle tile spans Size.x, so its edge is at Size.x / 2. A one-unit edge tile
		// centred half a unit beyond that sits at 1 + 0.5 * scaleX.
		var scaleX = Size.x - 1;
		var scaleY = Size.y - 1;
		originalTopTile.Transform.localScale = new Vector3(Size.x, 1, 1);
		originalBotTile.Transform.localScale = new Vector3(Size.x, 1, 1);
		originalTopTile.Transform.localPosition = new Vector3(0, 1 + 0.5f * scaleY, 0);
		originalBotTile.Transform.localPosition = new Vector3(0, -1 - 0.5f * scaleY, 0);

		// Side tiles are turned 90 or 270 degrees, so their local x runs vertically and scaling x
		// by Size.y stretches them along the height.
		originalLeftTile.Transform.localScale = new Vector3(Size.y, 1, 1);
		originalRightTile.Transform.localScale = new Vector3(Size.y, 1, 1);
		originalLeftTile.Transform.localPosition = new Vector3(-1 - 0.5f * scaleX, 0, 0);
		originalRightTile.Transform.localPosition = new Vector3(1 + 0.5f * scaleX, 0, 0);

		// Example: Size (3, 2) gives scaleX 2 and scaleY 1. The top tile then sits at y 1.5, 3
		// wide, the left tile at x -2, 2 tall, and the top-left corner at (-2, 1.5).
		originalTopLeftTile.Transform.localPosition = new Vector3(-1 - 0.5f * scaleX, 1 + 0.5f * scaleY, 0);
		originalTopRightTile.Transform.localPosition = new Vector3(1 + 0.5f * scaleX, 1 + 0.5f * scaleY, 0);
		originalBotLeftTile.Transform.localPosition = new Vector3(-1 - 0.5f * scaleX, -1 - 0.5f * scaleY, 0);
		originalBotRightTile.Transform.localPosition = new Vector3(1 + 0.5f * scaleX, -1 - 0.5f * scaleY, 0);

		var collider = (PolygonCollider2D)collider2D;
		// These are the default points assigned just above. Each vertex moves outward by half the
		// extra size, and the array is assigned back so the collider takes the shape. With Size
		// (3, 2), point (-1.271, 1.427) becomes (-2.271, 1.927).
		var points = collider.points;
		points[0] += new Vector2(-0.5f * scaleX, 0.5f * scaleY);
		points[1] += new Vector2(0.5f * scaleX, 0.5f * scaleY);
		points[2] += new Vector2(0.5f * scaleX, 0.5f * scaleY);
		points[3] += new Vector2(0.5f * scaleX, -0.5f * scaleY);
		points[4] += new Vector2(-0.5f * scaleX, -0.5f * scaleY);
		points[5] += new Vector2(-0.5f * scaleX, 0.5f * scaleY);
		collider.points = points;

		var leftLedge = transform.FindChild("Left_Ledge");
		var rightLedge = transform.FindChild("Right_Ledge");
		// Ledges follow the top corners; with Size (3, 2) the default left ledge moves from
		// (-1.37, 1.37) to (-2.37, 1.87).
		leftLedge.localPosition = DefaultLeftLedgePosition + new Vector3(-0.5f * scaleX, 0.5f * scaleY, 0);
		rightLedge.localPosition = DefaultRightLedgePosition + new Vector3(0.5f * scaleX, 0.5f * scaleY, 0);
	}

	public void Generate()
	{
		Reset();
	}

	private class TileInfo
	{
		public Transform Transform;
		public Vector3 OriginalPosition;
		public Quaternion OriginalRotation;

		/// <summary>
		/// Restores the tile's default pose and unit scale before Reset stretches it again.
		/// </summary>
		public void Reset()
		{
			Transform.localPosition = OriginalPosition;
			Transform.rotation = OriginalRotation;
			Transform.localScale = Vector3.one;
		}
	}
}
