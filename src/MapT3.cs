/*
 * Map3 terrain set: grass segment names with matching offsets, a static name list for preloading,
 * and an Init that fills the inherited terrain fields before placing the enemy terrain.
 */
using System.Collections.Generic;
using Logger;
using UnityEngine;

public class MapT3:MapTerrainBase
{
    public static string grassPath= "Map3";
   /// <summary>
   /// 20 names paired by index with the 20 offsets; entries 11 and 12 are empty, so those slots get
   /// no segment name.
   /// </summary>
   public static string[] grassNames= new string[]{
        "Map3_1_G1","Map3_1_G2","Map3_1_G1","Map3_1_G4"
        ,"Map3_1_G7","Map3_1_G6","Map3_1_G7"
        ,"Map3_1_G8","Map3_1_G9","Map3_1_G13","Map3_1_G11"
        ,string.Empty,string.Empty,"Map3_1_G12"
        ,"Map3_1_G13","Map3_1_G14","Map3_1_G13"
        ,"Map3_1_G14","Map3_1_G13","Map3_1_G14"
    };
   /// <summary>
   /// Segments sit 30 units apart along z, from 0 to 570.
   /// </summary>
   public static  List<Vector3> OffsetGrassPos = new List<Vector3> {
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
        
      };
    /// <summary>
    /// Added after the grass names in GetObs.
    /// </summary>
    public static string[] obsNames=  new string[]{
        "Ground_Map_1_3_Field_1"
        ,"Ground_Map_1_3_Enemy"

    };
    /// <summary>
    /// Empty grass names are dropped and repeats kept, so Map3_1_G13 appears four times in the
    /// result; SceneAgent removes duplicates by name.
    /// </summary>
    public static List<string> GetObs()
    {
        List<string> names = new List<string> { };
        int length = grassNames.Length;
        for (int i = 0; i < length; i++)
        {
            if(grassNames[i]!=string.Empty)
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
        // Copies every name, empty ones included, so grassResources keeps one entry per offset.
        grassResources = new List<string> { };
        lengthG = grassNames.Length;
        for (int i = 0; i < lengthG; i++)
        {
            grassResources.Add(grassNames[i]);
        }
        mapPath = grassPath;
        offsetPos = OffsetGrassPos;
        // Called after the inherited fields are set, so it sees Map3 values.
        base.Init(tar);
        GameObject enemyTerrain = GameManager.Instance.LoadObj("Prefabs/Terrain/" + grassPath + "/", "Ground_Map_1_3_Enemy", enemyParent);
        if (enemyTerrain != null)
        {
            // Reset to the parent's origin only when the load returned an object.
            enemyTerrain.transform.localPosition = Vector3.zero;
        }
    }
}
