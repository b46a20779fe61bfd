/*
 * Checks how levels are read into stages, and checks the MiniJSON extension methods. Each
 * LevelTests test first starts the game through the GameTest constructor. It then adds a DataJson
 * component to a new object, has it read a level with LoadJson and LoadDataOpen, and takes the
 * resulting stage from GameData.Instance.stageOpen. The stage's cell lists are compared with the
 * expected layouts as "x,y" strings. MiniJsonTests does not start the game; it only encodes and
 * decodes through the toJson and fromJson extensions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PolyXXJSON;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// The stage is read back from the shared GameData.Instance, so the result is always the last
    /// stage loaded. Each call also leaves one more "json" object in the scene.
    /// </summary>
    static GameData.Stage Load(int i)
    {
        var json = new GameObject("json").AddComponent<DataJson>();
        json.LoadJson(i);
        json.LoadDataOpen();
        return GameData.Instance.stageOpen;
    }

    /// <summary>
    /// Keeps the list's order, so each assertion also checks the order of the cells, e.g. the walls
    /// of level 0 row by row, from 0,0 to 4,4.
    /// </summary>
    static string Cells(List<GameData.PosObject> cells) => string.Join(" ", cells.Select(p => p.posX + "," + p.posY));

    [Fact]
    public void LevelFilesBuildTheStageLayout()
    {
        GameData.Stage s = Load(0);
        Assert.Equal("3,1", s.character.posX + "," + s.character.posY);
        Assert.Equal("2,2", Cells(s.box));
        Assert.Equal("2,3", Cells(s.point));
        Assert.Equal("0,0 1,0 2,0 3,0 4,0 0,1 1,1 4,1 0,2 4,2 0,3 4,3 0,4 1,4 2,4 3,4 4,4", Cells(s.wall));
        Assert.Equal("2,1 3,1 1,2 2,2 3,2 1,3 2,3 3,3", Cells(s.caro));
        Assert.Equal("-1,0 0,1", Cells(s.posHint));
        Assert.Equal(2, s.maxTarget);
        Assert.Equal(80, s.sizeCaro);

        // The call with no index goes through LoadData instead, and gives a layout whose only box
        // is at 2,0, not the 2,2 of level 0.
        var all = new GameObject("all").AddComponent<DataJson>();
        all.LoadJson();
        all.LoadData();
        Assert.Equal("2,0", Cells(GameData.Instance.stageOpen.box));
    }

    [Fact]
    public void OutsideSpacesAreWallsAndCellsOnPointsLandInTwoLists()
    {
        GameData.Stage s = Load(3);
        Assert.Contains("0,0 1,0 2,0", Cells(s.wall));
        Assert.Contains("3,1", Cells(s.caro));
        Assert.DoesNotContain("3,1", Cells(s.wall));
        // '+' is the player on a point, '*' a box on a point.
        Assert.Equal("1,2 4,3", Cells(s.point));
        Assert.Equal("2,2 4,3", Cells(s.box));
        Assert.Equal("1,2", s.character.posX + "," + s.character.posY);
        Assert.Contains("1,2", Cells(s.caro));
        // The short last row is padded with a wall.
        Assert.EndsWith("6,4", Cells(s.wall));
        Assert.Equal("1,0 1,0 0,-1 1,0 1,0 0,1 -1,0 -1,0 -1,0", Cells(s.posHint));
    }

    [Fact]
    public void TileSizeFollowsTheFloorCount()
    {
        // Each Load(3) is a fresh load, so sizeCaro and scale come from two separate reads of the
        // same level.
        Assert.Equal((80, 1f), (Load(3).sizeCaro, Load(3).scale));
        Assert.Equal((70, 0.875f), (Load(1).sizeCaro, Load(1).scale));
        Assert.Equal((60, 0.75f), (Load(2).sizeCaro, Load(2).scale));
    }
}

public class MiniJsonTests
{
    [Fact]
    public void MiniJsonExtensionsEncodeAndDecode()
    {
        // The integer 1 encodes as 1, but decoding on the next lines turns every number into a
        // double, hence 1.0 and 2.0.
        Assert.Equal("{\"a\":1}", new Hashtable { ["a"] = 1 }.toJson());
        Assert.Equal("{\"k\":\"v\"}", new Dictionary<string, string> { ["k"] = "v" }.toJson());
        Assert.Equal(new object[] { 1.0, "x", true, null }, "[1,\"x\",true,null]".arrayListFromJson().ToArray());
        Hashtable table = "{\"a\":{\"b\":[2]}}".hashtableFromJson();
        Assert.Equal(2.0, ((ArrayList)((Hashtable)table["a"])["b"])[0]);
        // JSON of the wrong kind and text that is not JSON both come back as null, not as an
        // exception.
        Assert.Null("[1]".hashtableFromJson());
        Assert.Null("{}".arrayListFromJson());
        Assert.Null("not json".hashtableFromJson());
    }
}
