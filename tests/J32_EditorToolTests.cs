/*
 * Checks three edit-time tools by building their named child objects by hand, calling the tool's
 * method directly and reading back positions, scales and collider points. The configurable sign
 * stretches its nine sprite pieces, its collider and its two ledges to a Size. The tile sign fills
 * a grid with clones of a center prefab and frames it with thick or thin border prefabs. The level
 * manager lays its level prefabs end to end, or lays out a single one, without being started.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class J32_EditorToolTests : LevelPieceTest
{
    [Fact]
    public void J32_Configurable_sign_stretches_tiles_collider_and_ledges()
    {
        var sign = new GameObject("Sign");
        // The tool looks its pieces up by these exact names under the sign, so each one must exist
        // as a direct child. Split() with no arguments splits on whitespace.
        foreach (string part in "Sprite_Middle Sprite_Top Sprite_Left Sprite_Right Sprite_Bottom Sprite_Left_Top Sprite_Right_Top Sprite_Left_Bottom Sprite_Right_Bottom Left_Ledge Right_Ledge".Split())
            Child(sign.transform, part);
        var collider = sign.AddComponent<PolygonCollider2D>();
        var configurable = sign.AddComponent<ConfigurableSignBehaviour>();
        // For a 3 by 2 size the expected numbers are half the size plus 0.5: the top edge sits at
        // y 2/2 + 0.5 = 1.5 and the left edge at x -(3/2 + 0.5) = -2.
        configurable.Size = new Vector2(3, 2);
        configurable.Generate();
        // The assertions below hold after two calls, so each Generate starts from the default
        // layout and does not scale the already stretched pieces again.
        configurable.Generate(); // from the defaults again, not stretched twice
        Transform Part(string name) => sign.transform.Find(name);
        Near(new Vector3(3, 2, 0), Part("Sprite_Middle").localScale);
        Assert.Equal((new Vector3(0, 1.5f, 0), new Vector3(3, 1, 1)), (Part("Sprite_Top").localPosition, Part("Sprite_Top").localScale));
        Assert.Equal((new Vector3(-2, 0, 0), new Vector3(2, 1, 1)), (Part("Sprite_Left").localPosition, Part("Sprite_Left").localScale));
        // Near compares with a tolerance, so these corner values need not match exactly.
        Near(new Vector2(-2.271f, 1.927f), collider.points[0]);
        Near(new Vector3(-2.37f, 1.87f, 0), Part("Left_Ledge").localPosition);
    }

    [Fact]
    public void J32_Tile_sign_builds_border_and_fill_from_prefabs()
    {
        var sign = new GameObject("Sign");
        var collider = sign.AddComponent<PolygonCollider2D>();
        GameObject ledges = Child(sign.transform, "Ledges");
        Child(ledges.transform, "Left_Ledge");
        Child(ledges.transform, "Right_Ledge");
        var tiles = sign.AddComponent<ConfigurableTileSign>();
        tiles.CenterTile = Host.Prefab("Center");
        tiles.ThickTiles = new[] { Host.Prefab("Corner"), Host.Prefab("Edge"), Host.Prefab("Side") };
        tiles.ThinTiles = new[] { Host.Prefab("ThinCorner"), Host.Prefab("ThinEdge"), Host.Prefab("ThinSide") };
        // With a 3 by 2 size the fill is a 3 by 2 grid of unit tiles centred on the origin, at x
        // -1, 0 and 1 and y 0.5 and -0.5. The corners sit one unit beyond it, at (±2, ±1.5).
        tiles.Size = new Vector2(3, 2);
        tiles.Generate();
        // Lists the clones of one prefab in child order by their "(Clone)" name. The invariant
        // format keeps "." as the decimal point whatever the culture.
        string Where(string tile) => string.Join(" ", Enumerable.Range(0, sign.transform.childCount).Select(sign.transform.GetChild)
            .Where(t => t.name == tile + "(Clone)").Select(t => System.FormattableString.Invariant($"{t.localPosition.x},{t.localPosition.y}")));
        Assert.Equal("-1,0.5 -1,-0.5 0,0.5 0,-0.5 1,0.5 1,-0.5", Where("Center"));
        Assert.Equal("-2,1.5 2,1.5 -2,-1.5 2,-1.5", Where("Corner"));
        // For the same size the collider and ledges match the stretched sign, and the right ledge
        // mirrors the left one's x.
        Near(new Vector2(-2.271f, 1.927f), collider.points[0]);
        Near(new Vector3(2.37f, 1.87f, 0), ledges.transform.Find("Right_Ledge").localPosition);
        // The thin border with a 1 by 1 size puts corners at (±1, ±1). A single Center at the
        // origin shows that regenerating leaves none of the six earlier fill clones under the
        // sign.
        tiles.Type = ConfigurableTileSign.BorderType.Thin;
        tiles.Size = new Vector2(1, 1);
        tiles.Generate();
        Assert.Equal("-1,1 1,1 -1,-1 1,-1", Where("ThinCorner"));
        Assert.Equal("0,0", Where("Center"));
    }

    [Fact]
    public void J32_Level_manager_stages_all_levels_end_to_end_or_one()
    {
        // Builds a level prefab whose LevelEndPoint child gives the offset at which the next level
        // is laid.
        GameObject Level(string name, float x, float y)
        {
            GameObject level = Host.Prefab(name);
            Child(level.transform, "LevelEndPoint").transform.localPosition = new Vector3(x, y, 0);
            return level;
        }
        // In edit mode, where the editor calls them, the level manager is not started.
        var manager = GameScene.Node("LevelManager").AddComponent<LevelManager>();
        manager.Levels = new[] { Level("Street", 10, 0), Level("Park", 6, 2), Level("Dock", 4, 0) };
        // Each level starts where the previous one ends. Street sits at the origin, Park at
        // Street's end (10, 0), and Dock at (10 + 6, 0 + 2) = (16, 2).
        manager.StageAll();
        // Get reads the manager's private staging list by its field name.
        GameObject[] staged = Get<List<GameObject>>(manager, "stagingLevels").ToArray();
        Assert.Equal(new[] { Vector3.zero, new Vector3(10, 0, 0), new Vector3(16, 2, 0) }, staged.Select(l => l.transform.position));
        manager.StageOne(1);
        // Unity's == reports destroyed objects as null, so this passes once StageOne has removed
        // the earlier clones.
        Assert.All(staged, level => Assert.True(level == null));
        GameObject one = Get<List<GameObject>>(manager, "stagingLevels").Single();
        // A single staged level is placed at the origin, whatever its index.
        Assert.Equal(("Park(Clone)", Vector3.zero), (one.name, one.transform.position));
    }
}
