/*
 * Converts level files in Sokoban level notation, loaded from Resources as JSON, into
 * GameData.Stage objects. LoadJson() reads levels 1 to 999 for LoadData, and LoadJson(int) reads
 * one level into mapOpen for LoadDataOpen, so each pair must be called in that order. Both
 * converters turn solution letters into unit step hints and map characters into wall, floor, box,
 * target and player cells, with x as column and y as row. They then size tiles from the floor
 * count, pad short rows with walls and store the result in GameData.Instance.stageOpen.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataJson : MonoBehaviour
{

    /// <summary>
    /// Awake assigns this without checking for an existing instance, so the most recently awoken
    /// DataJson is the one reached here.
    /// </summary>
    public static DataJson Instance;

    private int filename;

    /// <summary>
    /// Serializable so JsonUtility can fill it; field names must match the JSON keys.
    /// </summary>
    [System.Serializable]
    public class MapData
    {
        /// <summary>
        /// Map rows from top to bottom, one character per cell; rows may differ in length.
        /// </summary>
        public string[] map;
        /// <summary>
        /// Step letters u, d, l, r in any case; other characters add no hint but still count toward
        /// maxTarget.
        /// </summary>
        public string solution = string.Empty;
    }

    private string path;
    private string jsonString;
    private List<MapData> mapData = new List<MapData>();
    private MapData mapOpen;

    private void Awake()
    {
        Instance = this;
    }

    public void LoadJson()
    {
        // Loads mapdata1 to mapdata999 in order, so list index j holds file j+1; each of these
        // files must exist, since a missing one leaves json null and ToString throws.
        for(int i =1;i < 1000;i++)
        {
            filename = i;
            TextAsset json = Resources.Load("mapdata/mapdata" + filename) as TextAsset;
            jsonString = json.ToString();
            MapData mapsData = JsonUtility.FromJson<MapData>(jsonString);
            mapData.Add(mapsData);
        }
       
    }
    public void LoadJson(int i)
    {
        {
            // Zero-based index to one-based file name: i = 0 loads mapdata1.
            filename = i+1;
            TextAsset json = Resources.Load("mapdata/mapdata" + filename) as TextAsset;
            jsonString = json.ToString();
            MapData mapsData = JsonUtility.FromJson<MapData>(jsonString);
            mapOpen = mapsData;
           
        }   
    }



    public void LoadData()
    {
        for (int j =0;j < mapData.Count;j++)
        {
            GameData.Stage stage = new GameData.Stage();

            stage.posHint = new List<GameData.PosObject>();
            // Created empty and not filled by this parser.
            stage.inviWall = new List<GameData.PosObject>();
            stage.wall = new List<GameData.PosObject>();
            stage.box = new List<GameData.PosObject>();
            stage.point = new List<GameData.PosObject>();
            stage.caro = new List<GameData.PosObject>();

            // The lowercased text is written back into the stored MapData, so 'U' and 'u' give the
            // same hint.
            mapData[j].solution = mapData[j].solution.ToLower();

            // Counts every solution character, including any that add no hint. For example "uR"
            // becomes "ur", sets maxTarget to 2 and adds hints (0,-1) then (1,0), with y growing
            // downward like the row index k.
            stage.maxTarget = mapData[j].solution.Length;
        for (int i = 0; i < mapData[j].solution.Length; i++)
        {
            switch (mapData[j].solution[i])
            {
                case 'u':
                    stage.posHint.Add(new GameData.PosObject(0, -1));
                    break;

                case 'd':
                    stage.posHint.Add(new GameData.PosObject(0, 1));
                    break;

                case 'r':
                    stage.posHint.Add(new GameData.PosObject(1, 0));
                    break;

                case 'l':
                    stage.posHint.Add(new GameData.PosObject(-1, 0));
                    break;

                default:
                    break;
            }
        }
        int x_line = 0;
        for (int k = 0; k < mapData[j].map.Length; k++)
        {
            if (x_line < mapData[j].map[k].Length)
            {
                x_line = mapData[j].map[k].Length;
            }

            // Reset per row: spaces before the row's first '#' lie outside the level and become
            // walls, later spaces become floor. For example "  # $#" gives walls at x 0, 1, 2 and
            // 5 and floor at 3 and 4, with a box at 4.
            bool inWall = false;

            for (int i = 0; i < mapData[j].map[k].Length; i++)
            {
                switch (mapData[j].map[k][i])
                {
                    case ' ':
                        if (inWall)
                        {
                            stage.caro.Add(new GameData.PosObject(i, k));
                        }
                        else
                        {
                            //out wall
                            stage.wall.Add(new GameData.PosObject(i, k));
                        }
                        break;

                    // Every non-wall glyph also adds its cell to caro, so caro lists all walkable
                    // cells.
                    case '@':
                        stage.character = new GameData.PosObject(i, k);
                        stage.caro.Add(new GameData.PosObject(i, k));
                        break;

                    case '#':
                        inWall = true;
                        stage.wall.Add(new GameData.PosObject(i, k));
                        break;

                    case '$':
                        stage.box.Add(new GameData.PosObject(i, k));
                        stage.caro.Add(new GameData.PosObject(i, k));
                        break;

                    case '.':
                        stage.point.Add(new GameData.PosObject(i, k));
                        stage.caro.Add(new GameData.PosObject(i, k));
                        break;

                    case '+':
                        //player stand on point
                        stage.character = new GameData.PosObject(i, k);
                        stage.point.Add(new GameData.PosObject(i, k));
                        stage.caro.Add(new GameData.PosObject(i, k));
                        break;

                    case '*':
                        //box hit the point
                        stage.point.Add(new GameData.PosObject(i, k));
                        stage.box.Add(new GameData.PosObject(i, k));
                        stage.caro.Add(new GameData.PosObject(i, k));
                        break;

                    // Any other character adds nothing, leaving that cell absent from every list.
                    default:
                        break;
                        }
                }
            }

            // More than 30 floor cells gives tile size 60 and scale 0.75, 12 to 30 gives 70 and
            // 0.875, and 11 or fewer keeps a new Stage's values; 25 floor cells, for example,
            // gives 70 and 0.875.
            if(stage.caro.Count > 30)
            {
                stage.sizeCaro = 60;
                stage.scale = 0.75f;
                
            }
            else if(stage.caro.Count > 11)
            {
                stage.sizeCaro = 70;
                stage.scale = 0.875f;
            }
            // Pads each row with wall cells from its end up to x_line - 1 so the grid is
            // rectangular; with row widths 5 and 3, the second row gets walls at x 3 and 4.
            for (int k = 0; k < mapData[j].map.Length; k++)
            {
                for (int i = mapData[j].map[k].Length; i < x_line; i++)
                {
                    stage.wall.Add(new GameData.PosObject(i, k));
                    }
                }

                // Assigned inside the loop, so each map overwrites the previous one and after the
                // loop stageOpen holds the stage built from the last map.
                GameData.Instance.stageOpen = stage;

            }

       

    }
       /// <summary>
       /// Same conversion as one pass of LoadData, applied to mapOpen; LoadJson(int) must run
       /// first, because mapOpen is null until then and reading its solution would throw.
       /// </summary>
       public void LoadDataOpen()
      {
       
        GameData.Stage stage = new GameData.Stage();

        stage.posHint = new List<GameData.PosObject>();
        stage.inviWall = new List<GameData.PosObject>();
        stage.wall = new List<GameData.PosObject>();
        stage.box = new List<GameData.PosObject>();
        stage.point = new List<GameData.PosObject>();
        stage.caro = new List<GameData.PosObject>();

        mapOpen.solution = mapOpen.solution.ToLower();

        stage.maxTarget = mapOpen.solution.Length;
        for (int i = 0; i < mapOpen.solution.Length; i++)
        {
            switch (mapOpen.solution[i])
            {
                case 'u':
                    stage.posHint.Add(new GameData.PosObject(0, -1));
                    break;

                case 'd':
                    stage.posHint.Add(new GameData.PosObject(0, 1));
                    break;

                case 'r':
                    stage.posHint.Add(new GameData.PosObject(1, 0));
                    break;

                case 'l':
                    stage.posHint.Add(new GameData.PosObject(-1, 0));
                    break;

                default:
                    break;
            }
        }
        int x_line = 0;
        for (int k = 0; k < mapOpen.map.Length; k++)
        {
            if (x_line < mapOpen.map[k].Length)
            {
                x_line = mapOpen.map[k].Length;
            }

            bool inWall = false;

            for (int i = 0; i < mapOpen.map[k].Length; i++)
            {
                switch (mapOpen.map[k][i])
                {
                    case ' ':
                        if (inWall)
                        {
                            stage.caro.Add(new GameData.PosObject(i, k));
                        }
                        else
                        {
                            //out wall
                            stage.wall.Add(new GameData.PosObject(i, k));
                        }
                        break;

                    case '@':
                        stage.character = new GameData.PosObject(i, k);
                        stage.caro.Add(new GameData.PosObject(i, k));
                        break;

                    case '#':
                        inWall = true;
                        stage.wall.Add(new GameData.PosObject(i, k));
                        break;

                    case '$':
                        stage.box.Add(new GameData.PosObject(i, k));
                        stage.caro.Add(new GameData.PosObject(i, k));
                        break;

                    case '.':
                        stage.point.Add(new GameData.PosObject(i, k));
                        stage.caro.Add(new GameData.PosObject(i, k));
                        break;

                    case '+':
                        //player stand on point
                        stage.character = new GameData.PosObject(i, k);
                        stage.point.Add(new GameData.PosObject(i, k));
                        stage.caro.Add(new GameData.PosObject(i, k));
                        break;

                    case '*':
                        //box hit the point
                        stage.point.Add(new GameData.PosObject(i, k));
                        stage.box.Add(new GameData.PosObject(i, k));
                        stage.caro.Add(new GameData.PosObject(i, k));
                        break;

                    default:
                        break;
                }
            }

            
        }
            if (stage.caro.Count > 30)
            {
                stage.sizeCaro = 60;
                stage.scale = 0.75f;
            }
            else if (stage.caro.Count > 11)
            {
                stage.sizeCaro = 70;
                stage.scale = 0.875f;
            }
            for (int k = 0; k < mapOpen.map.Length; k++)
            {
                for (int i = mapOpen.map[k].Length; i < x_line; i++)
                {
                    stage.wall.Add(new GameData.PosObject(i, k));
                }
            }

            GameData.Instance.stageOpen = stage;

       

    }
}
