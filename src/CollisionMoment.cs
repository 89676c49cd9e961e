/*
 * Base for collision-driven objects. IsEnemy and IsPlayer test whether the object's name contains
 * the ObjName text. The three collision handlers are empty virtual hooks for subclasses.
 */
using UnityEngine;

public class CollisionMoment : ObjModel 
{
    protected virtual bool IsEnemy(GameObject obj)
    {
        if (obj.name.Contains(ObjName.Enemy.ToString()))
        {
            return true;
        }
        return false;
    }
    protected virtual bool IsPlayer(GameObject obj)
    {
        if (obj.name.Contains(ObjName.Player.ToString()))
        {
            return true;
        }
        return false;
    }
    protected virtual void OnCollisionEnter(Collision collision)
    {
    }
    protected virtual void OnCollisionStay(Collision collision)
    {
    }
    protected virtual void OnCollisionExit(Collision collision)
    {
    }


}
