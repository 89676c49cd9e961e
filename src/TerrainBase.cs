/*
 * Represents one placeable terrain piece that gets its footprint from two corner points, computes
 * positions next to itself and tracks neighbouring pieces by side. Init picks an obstacle type
 * from the infinite-mode MapGroup or from the campaign C_MapGroup, depending on GameManager's game
 * mode, and shows only the matching obstacle objects. Update hands the piece back to GameManager
 * through RemoveTerr once the followed target has moved 5 units past its forward corner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MapObs {
    public string type;
    public GameObject obj;
}

public class TerrainBase : ObjModel {
    public enum TerrainSide {
        Left,
        Right,
        Forward,
        Back,
        Left_Forwar,
        Right_Forward
    }
    /// <summary>
    /// Neighbours keyed by side; IsContainSide counts a neighbour only while it is non-null and
    /// active.
    /// </summary>
    public Dictionary<TerrainSide, TerrainBase> sideTerrainsDic = new Dictionary<TerrainSide, TerrainBase>();
    public Transform center_Point;
    public Transform left_back_point;
    public Transform right_foward_point;
    public Transform box_left;
    public Transform box_right;
    public Transform box_forward;
    public bool isActive;
    protected float half_P = 0.5f;
    [HideInInspector] public Transform target;
    public C_MapGroup c_mMapGroup;
    public MapGroup mMapGroup;
    public MapEnemy mMapEnemy;
    public MapEnemy nextMapEnemy;
    public Map mMap;
    /// <summary>
    /// Falls back to the piece's own transform when no center point is assigned.
    /// </summary>
    public Transform Center_Point {
        get {
            if (center_Point == null) {
                center_Point = transform;
            }
            return center_Point;
        }
    }
    public int mapGroupIndex;
    public string mObsType;
    public List<MapObs> allObs;
    protected virtual void Awake () {

    }

    private void Update () {
        if (target != null) {
            // target is cleared after RemoveTerr so removal is requested only once.
            if (target.position.z - right_foward_point.position.z > 5) {
                SingletonClass<GameManager>.Instance.RemoveTerr(this);
                target = null;
            }
        }
    }

    /// <summary>
    /// Width and height are measured in world space between the two corner points, along x and z.
    /// </summary>
    public virtual float GetWith () {
        return right_foward_point.position.x - left_back_point.position.x;
    }

    public virtual float GetHeight () {
        return right_foward_point.position.z - left_back_point.position.z;
    }

    public virtual Vector3 GetSelfPos () {
        return Center_Point.position;
    }

    public virtual Vector3 GetPos (TerrainSide side) {
        return GetPos(side, Center_Point.position);
    }

    /// <summary>
    /// Places this piece relative to start, using its own width and height.
    /// </summary>
    public virtual void SetPos (TerrainSide side, Vector3 start) {
        transform.position = GetPos(side, start);
    }

    /// <summary>
    /// Offsets start by half the width or height toward the chosen side; with a width of 20, Left
    /// moves 10 units toward -x, and Left_Forwar also moves half the height toward +z.
    /// </summary>
    public Vector3 GetPos (TerrainSide side, Vector3 start) {
        Vector3 v = Vector3.zero;
        switch (side) {
            case TerrainSide.Left:
                v = start + new Vector3(-GetWith() * half_P, 0, 0);
                break;
            case TerrainSide.Right:
                v = start + new Vector3(GetWith() * half_P, 0, 0);
                break;
            case TerrainSide.Forward:
                v = start + new Vector3(0, 0, GetHeight() * half_P);
                break;
            case TerrainSide.Back:
                v = start + new Vector3(0, 0, -GetHeight() * half_P);
                break;
            case TerrainSide.Left_Forwar:
                v = start + new Vector3(-GetWith() * half_P, 0, GetHeight() * half_P);
                break;
            case TerrainSide.Right_Forward:
                v = start + new Vector3(GetWith() * half_P, 0, GetHeight() * half_P);
                break;
        }
        return v;
    }

    public void SetSideTerrain (TerrainSide side, TerrainBase tb) {
        sideTerrainsDic[side] = tb;
    }

    public bool IsContainSide (TerrainSide side) {
        return sideTerrainsDic.ContainsKey(side) && sideTerrainsDic[side] != null && sideTerrainsDic[side].isActive;
    }

    /// <summary>
    /// isActive follows the enabled state, and IsContainSide reads it.
    /// </summary>
    protected virtual void OnEnable () {
        isActive = true;
    }

    protected virtual void OnDisable () {
        isActive = false;
    }

    /// <summary>
    /// An empty obstacle type returns before the loop and leaves each obstacle object as it was.
    /// </summary>
    public virtual void Init (int mapGroupIndex = 0) {
        this.mapGroupIndex = mapGroupIndex;
        string type = SingletonClass<GameManager>.Instance.gameModel == GameModel.Infinite ? mMapGroup.GetObsType() : c_mMapGroup.GetObsType();
        mObsType = type;
        if (type == string.Empty) {
            return;
        }
        int length = allObs.Count;
        for (int i = 0; i < length; i++) {
            allObs[i].obj.SetActive(type == allObs[i].type);
        }
    }
}
