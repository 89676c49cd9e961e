/*
 * Serializable set of references for one character: data type, object, animator, the transforms
 * used for shooting and checks, effect names and a weapon timing value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[System.Serializable]
public class Person
{
    public DataType dataType;
    public GameObject obj;
    public Animator ar;
    public Transform shootPoint;
    public Transform fireEffect;
    public Transform bulletPoint;
    public Transform checkPoint;


    public List<ObjName> effects_FireBoold = new List<ObjName>();
    public List<Transform> shootPointsOther = new List<Transform>();

    public float weapMissTime = 0.2f;
    public ObjName fireEffectObjName = ObjName.QiangFire;
}
