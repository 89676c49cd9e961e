/*
 * Spawns terrain tiles along the z axis as a target moves: MapTerrainBase creates each tile once
 * when the target comes within one interval of it, and GrassDestory removes a tile after the
 * target has passed it. Subclasses supply the tile names, folder and offsets before calling Init.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class MapGrassInfo {
    public float dis;
    public string resouceName;
    public Transform parent;
}

public class MapTerrainBase : MonoBehaviour {
    public Transform target;//追随的目标
    public Transform parent;//草地节点
    protected List<string> grassResources;
    protected List<Vector3> offsetPos;
    protected int lengthG;
    public float dis_interal = 30;
    private bool[] exists;
    protected string mapPath = "Map1";
    private float start_z;
    public Transform enemyParent;
    public List<Transform> insParents;
    public string insPath;
    public List<string> insNames;

    protected virtual void Start () {
        
    }

    /// <summary>
    /// The tile index is the distance travelled divided by dis_interal, plus one so the tile ahead
    /// is shown; with the default 30, a target 65 units past its start gives index 2 and shows tile
    /// 3.
    /// </summary>
    protected virtual void Update () {
        if (target != null) {
            float dis = target.position.z - start_z;
            int index = (int)(dis / dis_interal);
            ShowGrass(index + 1);
        }
    }

    /// <summary>
    /// grassResources must already hold the tile names; exists gets one flag per tile, and tile 0
    /// is shown at once.
    /// </summary>
    public virtual void Init (Transform tar) {
        target = tar;
        lengthG = grassResources.Count;
        exists = new bool[lengthG];
        start_z = tar.position.z;
        ShowGrass(0);
    }

    protected virtual void ShowGrass (int index) {
        if (index >= lengthG) {
            return;
        }
        // Each slot is marked before the empty-name check, so a blank name is handled once and
        // never loaded.
        if (exists[index]) {
            return;
        }
        exists[index] = true;
        if (string.IsNullOrEmpty(grassResources[index])) {
            return;
        }
        GameObject terrainS = SingletonClass<GameManager>.Instance.LoadObj("Prefabs/Terrain/" + mapPath + "/", grassResources[index], parent);
        // A tile with no listed offset is placed at the parent's origin.
        terrainS.transform.localPosition = index >= offsetPos.Count ? Vector3.zero : offsetPos[index];
        terrainS.AddComponent<GrassDestory>().Init(target);
    }

    public virtual GameObject CloneObj (GameObject obj, Vector3 pos, Transform parent) {
        GameObject cube = UnityEngine.Object.Instantiate(obj);
        if (parent != null) {
            cube.transform.SetParent(parent);
        }
        cube.transform.localPosition = pos;
        return cube;
    }
}

/// <summary>
/// Destroys its own object once the target's z is more than destoryDis past it, which is 30 units
/// by default.
/// </summary>
public class GrassDestory : MonoBehaviour {
    public Transform target;
    public float destoryDis = 30;

    public GrassDestory Init (Transform tar) {
        target = tar;
        return this;
    }

    void Update () {
        if (target != null) {
            if (target.position.z - transform.position.z > destoryDis) {
                Destroy(gameObject);
            }
        }
    }
}
