/*
 * Map1 terrain set: grass segment names with matching offsets, a static name list for preloading,
 * and an Init that fills the inherited terrain fields and places the enemy terrain. GetObs gives
 * the names without needing an instance.
 */
using System.Collections.Generic;
using Logger;
using UnityEngine;

public class MapT1:MapTerrainBase
{
    public static string grassPath = "Map1";
   /// <summary>
   /// Entry i pairs with OffsetGrassPos[i]; both hold 22 entries, and several names repeat.
   /// </summary>
   public static string[] grassNames = new string[]{
        "Map1_1_G1","Map1_1_G3","Map1_1_G1","Map1_1_G3"
        ,"Map1_1_G5","Map1_1_G7","Map1_1_G9"
        ,"Map1_1_G7","Map1_1_G9","Map1_1_G7"
        ,"Map1_1_G9","Map1_1_G15","Map1_1_G19"
        ,"Map1_1_G15","Map1_1_G19","Map1_1_G15"
        ,"Map1_1_G19","Map1_1_G15","Map1_1_G19"
        ,"Map1_1_G15","Map1_1_G19","Map1_1_G15"
  };
   /// <summary>
   /// Segments sit 30 units apart along z, from 0 to 630.
   /// </summary>
   public static List<Vector3> OffsetGrassPos = new List<Vector3> {
      new Vector3(0,0,0),
      new Vector3(0,0,30),
      new Vector3(0,0,60),
      new Vector3(0,0,90),
      new Vector3(0,0,120),
      new Vector3(0,0,150),
      new Vector3(0,0,180),
      new Vector3(0,0,210),
      new Vector3(0,0,240),
      new Vector3(0,0,270),
      new Vector3(0,0,300),
      new Vector3(0,0,330),
      new Vector3(0,0,360),
      new Vector3(0,0,390),
      new Vector3(0,0,420),
      new Vector3(0,0,450),
      new Vector3(0,0,480),
      new Vector3(0,0,510),
      new Vector3(0,0,540),
      new Vector3(0,0,570),
      new Vector3(0,0,600),
      new Vector3(0,0,630),
    };
   public static string[] obsNames =  new string[]{
        "Ground_Map_1_1_Enemy"
    };
    /// <summary>
    /// Grass names come first, skipping empty ones, then the obstacle names; repeats are kept, and
    /// SceneAgent removes them by name.
    /// </summary>
    public static List<string> GetObs()
    {
        List<string> names = new List<string> { };
        int length = grassNames.Length;
        for (int i = 0; i < length; i++)
        {
            if (grassNames[i] != string.Empty)
            {
                names.Add(grassNames[i]);
            }
        }
        length = obsNames.Length;
        for (int i = 0; i < length; i++)
        {
            names.Add(obsNames[i]);
        }
        return names;
    }
    public override void Init(Transform tar)
    {
        // Unlike GetObs, this copies every grass name, empty ones included, so indexes stay
        // aligned with the offsets.
        grassResources = new List<string> { };
        lengthG = grassNames.Length;
        for (int i = 0; i < lengthG; i++)
        {
            grassResources.Add(grassNames[i]);
        }
        mapPath = grassPath;
        offsetPos = OffsetGrassPos;
        // The inherited fields are filled before this call, so they hold Map1 values when it runs.
        base.Init(tar);
        GameObject enemyTerrain = GameManager.Instance.LoadObj("Prefabs/Terrain/" + mapPath + "/", "Ground_Map_1_1_Enemy", enemyParent);
        if(enemyTerrain!=null)
        {
            // Placed at its parent's origin; a null load is skipped.
            enemyTerrain.transform.localPosition = Vector3.zero;
        }
    }
}
