/*
 * On the first player contact, removes each listed object at one per frame and then destroys
 * itself. It does not call the base trigger handler, so the game manager is not notified.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DestoryMapObject : MapObject
{
    public List<GameObject> destoryObjs;

    protected override void OnTriggerEnter(Collider other)
    {
        if (!isEnter && IsPlayer(other.gameObject))
        {
            isEnter = true;
            StartCoroutine(DestroyObj());
        }
    }

    IEnumerator DestroyObj()
    {
        var count = destoryObjs.Count;
        for (int i = 0; i < count; i++)
        {
            var obj = destoryObjs[i];
            if(obj != null)
            {
                Destroy(obj);
            }
            yield return null;
        }

        Destroy(this.gameObject);
    }
}
