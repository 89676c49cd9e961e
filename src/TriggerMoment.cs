/*
 * Base trigger for scene objects: it names its GameObject after objName so other triggers can
 * recognise it by name, offers name-based player and enemy checks, and logs trigger events when
 * isEnableLog is set.
 */
using UnityEngine;

public class TriggerMoment : ObjModel
{

    protected virtual void Awake()
    {
        if (objName != ObjName.Null)
        {
            gameObject.name = objName.ToString();
        }
    }

    protected virtual bool IsPlayer(GameObject obj)
    {
        // This matches by substring, so any object whose name contains the Player enum name
        // counts, which is why the renaming in Awake matters.
        if (obj.name.Contains(ObjName.Player.ToString()))
        {
            return true;
        }

        return false;
    }

    protected virtual bool IsEnemy(GameObject obj)
    {
        if (obj.name.Contains(ObjName.Enemy.ToString()))
        {
            return true;
        }

        return false;
    }
    bool isEnableLog;
    protected virtual void OnTriggerEnter(Collider other)
    {

        if (isEnableLog)
        {
            Debug.Log(this.GetType() + "OnTriggerEnter : " + other.gameObject.name);
        }
    }

    protected virtual void OnTriggerStay(Collider other)
    {
        if (isEnableLog)
        {
            Debug.Log(this.GetType() + "OnTriggerStay : " + other.gameObject.name);
        }
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        if (isEnableLog)
        {
            Debug.Log(this.GetType() + "OnTriggerExit : " + other.gameObject.name);
        }
    }




}
