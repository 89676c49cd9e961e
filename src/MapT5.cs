/*
 * Configures a terrain strip for one tile set: a list of tile prefab names, one z offset per tile
 * spaced 30 units apart, and a single obstacle prefab. Init copies these into the MapTerrainBase
 * fields before calling base.Init, which needs grassResources filled so it can size its
 * bookkeeping and show the first tile. It then loads the obstacle prefab under enemyParent at its
 * local origin. GetObs gathers the tile names and obstacle names into one list.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapT5 : MapTerrainBase {
    /// <summary>
    /// Subfolder under Prefabs/Terrain/ that holds this map's tile and obstacle prefabs.
    /// </summary>
    public static string grassPath = "Map5";//方块贴图路径
    //&方块
    public static string[] grassNames = {"Map5_1_G1","Map5_1_G1","Map5_1_G1","Map5_1_G4",
                                         "Map5_1_G5","Map5_1_G6","Map5_1_G7","Map5_1_G6",
                                         "Map5_1_G7","Map5_1_G6","Map5_1_G11","Map5_1_G1",
                                         "Map5_1_G14","Map5_1_G4","Map5_1_G1","Map5_1_G16",
                                         "Map5_1_G1","Map5_1_G6","Map5_1_G7","Map5_1_G6",
                                         "Map5_1_G7","Map5_1_G4","Map5_1_G4","Map5_1_G1",
                                         "Map5_1_G7","Map5_1_G6","Map5_1_G28","Map5_1_G30",
                                         "Map5_1_G28","Map5_1_G30","Map5_1_G30"};
    //方块的偏移值
    public static List<Vector3> OffsetGrassPos = new List<Vector3> {
        new Vector3(0, 0, 0),
        new Vector3(0, 0, 30),
        new Vector3(0, 0, 60),
        new Vector3(0, 0, 90),
        new Vector3(0, 0, 120),
        new Vector3(0, 0, 150),
        new Vector3(0, 0, 180),
        new Vector3(0, 0, 210),
        new Vector3(0, 0, 240),
        new Vector3(0, 0, 270),
        new Vector3(0, 0, 300),
        new Vector3(0, 0, 330),
        new Vector3(0, 0, 360),
        new Vector3(0, 0, 390),
        new Vector3(0, 0, 420),
        new Vector3(0, 0, 450),
        new Vector3(-7.6f, 0, 480),
        new Vector3(-16.6f, 0, 510),
        new Vector3(-18, 0, 540),
        new Vector3(-17.6f, 0, 570),
        new Vector3(-22, 0, 600),
        new Vector3(-11.8f, 0, 630),
        new Vector3(-10.1f, 0, 660),
        new Vector3(0, 0, 690),
        new Vector3(-10.1f, 0, 720),
        new Vector3(-10.5f, 0, 750),
        new Vector3(0, 0, 780),
        new Vector3(0, 0, 810),
        new Vector3(0, 0, 840),
        new Vector3(0, 0, 870),
        new Vector3(0, 0, 900)
    };

    /// <summary>
    /// GetObs appends these after the tile names.
    /// </summary>
    public static string[] obsNames = {"Ground_Map_1_5_Enemy"};

    /// <summary>
    /// Empty tile slots are skipped but repeated names are kept, so a name used by several tiles
    /// appears once per use.
    /// </summary>
    public static List<string> GetObs () {
        List<string> names = new List<string>();
        int length = grassNames.Length;
        for (int i = 0; i < length; i++) {
            if (grassNames[i] != string.Empty) {
                names.Add(grassNames[i]);
            }
        }
        length = obsNames.Length;
        for (int i = 0; i < length; i++) {
            names.Add(obsNames[i]);
        }
        return names;
    }

    /// <summary>
    /// Order matters here, because base.Init shows tile 0 using grassResources, mapPath and
    /// offsetPos, so all three must be set first.
    /// </summary>
    public override void Init (Transform tar) {
        grassResources = new List<string>();
        lengthG = grassNames.Length;
        for (int i = 0; i < lengthG; i++) {
            grassResources.Add(grassNames[i]);
        }
        mapPath = grassPath;
        offsetPos = OffsetGrassPos;
        base.Init(tar);
        GameObject obsMap = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Terrain/" + grassPath + "/", "Ground_Map_1_5_Enemy",
            enemyParent);
        // The position is set only when LoadObj returned an object.
        if (obsMap != null) {
            obsMap.transform.localPosition = Vector3.zero;
        }
    }
}
