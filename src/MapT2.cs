/*
 * Map2 terrain: places the enemy terrain from the Map2 folder, then loads each insNames entry from
 * insPath under the parent with the same index. Unlike the other maps it has no grass list and
 * does not call base.Init.
 */
using System.Collections.Generic;
using Logger;
using UnityEngine;

public class MapT2 : MapTerrainBase
{
    public static string grassPath = "Map2";
    public static string[] obsNames =  new string[]{
        "Ground_Map_1_2_Enemy","Ground_Map_1_2_2","Ground_Map_1_2_3","Ground_Map_1_2_4"
    };
    public static List<string> GetObs()
    {
        List<string> names = new List<string> { };
        int length = obsNames.Length;
        for (int i = 0; i < length; i++)
        {
            names.Add(obsNames[i]);
        }
        return names;
    }
    public override void Init(Transform tar)
    {
        GameObject enemyTerrain = GameManager.Instance.LoadObj("Prefabs/Terrain/" + grassPath + "/", "Ground_Map_1_2_Enemy", enemyParent);
        if (enemyTerrain != null)
        {
            LogManager.Log(enemyTerrain.name);
            enemyTerrain.transform.localPosition = Vector3.zero;
        }
        int length = insNames.Count;
        // insParents needs at least insNames.Count entries, since both are read at index i.
        for (int i = 0; i < insNames.Count; i++)
        {
            GameObject insTerrain = GameManager.Instance.LoadObj(insPath, insNames[i], insParents[i]);
            if (insTerrain != null)
            {
                insTerrain.transform.localPosition = Vector3.zero;
            }
        }
      
    }
}
