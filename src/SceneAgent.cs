/*
 * Picks the resources a level needs and hands them to Loading, always with scene index 1. Start
 * reads GameManager's level and mode; the static fields outlive scene loads, so each static level
 * and the infinite ground are listed only on the first visit. Later visits pass an empty list,
 * which Loading turns into a short timed fill.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ResInfo
{
    /// <summary>
    /// Folder prefix ending in a slash; Loading appends name to it.
    /// </summary>
    public string path;
    public string name;
    public ResType resType;
    /// <summary>
    /// Only GameObj entries are stored in GameManager by Loading.
    /// </summary>
    public enum ResType
    {
        GameObj,

        Sound
    }
}
//管理当前关卡中所需资源 包括启始关卡 静态关卡 无线关卡
public class SceneAgent : MonoBehaviour
{
    public static SceneAgent Instance;
    List<ResInfo> resouceObjs;
    ResourceRequest asyn;
    /// <summary>
    /// Static, so level ids stay marked across scene loads; an id is marked before its list is
    /// built.
    /// </summary>
    static Dictionary<int, bool> loadStateDic = new Dictionary<int, bool> { };
    private static bool isLoadInf = false;

    void Awake()
    {
    }

    void Start()
    {
        if(GameManager.Instance.IsStaticLvl)
        {
            if(loadStateDic.ContainsKey(GameManager.Instance.curLvlId))
            {
                Loading.Instance.StartLoading(new List<ResInfo>(), OnComplete, 1);
            }
            else
            {
                loadStateDic[GameManager.Instance.curLvlId] = true;

                resouceObjs = GetLoadResInfo(GameManager.Instance.curLvlId);
                Loading.Instance.StartLoading(resouceObjs, OnComplete, 1);
            }
        }
        else if (GameManager.Instance.gameModel == GameModel.Infinite)
        {
            if(!isLoadInf)
            {
                // Infinite mode loads only the Ground_1 terrain, on its first entry.
                resouceObjs = new List<ResInfo> { new ResInfo { path = "Prefabs/Terrain/", name = ObjName.Ground_1.ToString() } };
            }
            else
            {
                resouceObjs = new List<ResInfo> {  };
            }
           
            Loading.Instance.StartLoading(resouceObjs, OnComplete, 1);
            isLoadInf = true;
        }
        else
        {
            Loading.Instance.StartLoading(new List<ResInfo>(), OnComplete, 1);
        }

    }

    void Update()
    {

    }

    private  void OnComplete()
    {
       
    }
    List<ResInfo> GetLoadResInfo(int lvl)
    {
        List<ResInfo> resList = new List<ResInfo>();
        // Each level adds its base ground plus its map's names under Prefabs/Terrain/ and the map
        // folder; level 3 adds only the ground, and other ids give an empty list.
        if (GameManager.Instance.curLvlId == 0)//新手关
        {
            resList.Add(new ResInfo { path = "Prefabs/Terrain/", name = "Ground_Map_1_1" });
            resList.AddRange(GetResOs(MapT1.GetObs(), "Prefabs/Terrain/" + MapT1.grassPath + "/"));
        }
        else if (GameManager.Instance.curLvlId == 1)//第一关
        {
            resList.Add(new ResInfo { path = "Prefabs/Terrain/", name = "Ground_Map_1_2" });
            resList.AddRange(GetResOs(MapT2.GetObs(), "Prefabs/Terrain/" + MapT2.grassPath + "/"));
        }
        else if (GameManager.Instance.curLvlId == 2)//第二关
        {
            resList.Add(new ResInfo { path = "Prefabs/Terrain/", name = "Ground_Map_1_3" });
            resList.AddRange(GetResOs(MapT3.GetObs(), "Prefabs/Terrain/" + MapT3.grassPath + "/"));
        }
        else if (GameManager.Instance.curLvlId == 3)//第三关
        {
            resList.Add(new ResInfo { path = "Prefabs/Terrain/", name = "Ground_Map_1_4" });
        }
        else if (GameManager.Instance.curLvlId == 4)
        {
            resList.Add(new ResInfo { path = "Prefabs/Terrain/", name = "Ground_Map_1_5" });
            resList.AddRange(GetResOs(MapT5.GetObs(), "Prefabs/Terrain/" + MapT5.grassPath + "/"));
        }
        // Keyed by name alone, so the first entry for a name wins even if a later one has another
        // path. For level 0, Map1_1_G1 appears twice in MapT1.GetObs and is loaded once.
        Dictionary<string, ResInfo> dic = new Dictionary<string, ResInfo> { };
        int length = resList.Count;
        for (int i = 0; i < resList.Count; i++)
        {
            if (dic.ContainsKey(resList[i].name))
                continue;
            dic[resList[i].name] = resList[i];
        }
        return dic.Values.ToList();
    }

    /// <summary>
    /// Both overloads wrap each non-empty name in a ResInfo with the shared path; null and empty
    /// names are skipped.
    /// </summary>
    List<ResInfo> GetResOs(string[] ress, string path)
    {
        List<ResInfo> rs = new List<ResInfo> { };
        for (int i = 0, length = ress.Length; i < length; i++)
        {
            if (string.IsNullOrEmpty(ress[i]))
                continue;
            ResInfo r = new ResInfo();
            r.path = path;
            r.name = ress[i];
            rs.Add(r);
        }
        return rs;
    }
    List<ResInfo> GetResOs(List<string> ress, string path)
    {
        List<ResInfo> rs = new List<ResInfo> { };
        for (int i = 0, length = ress.Count; i < length; i++)
        {
            if (string.IsNullOrEmpty(ress[i]))
                continue;
            ResInfo r = new ResInfo();
            r.path = path;
            r.name = ress[i];
            rs.Add(r);
        }
        return rs;
    }
}
