/*
 * On the first player contact, activates each listed object at one per frame and then destroys
 * itself. The base trigger handler is not called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShowMapObject : MapObject
{
    public List<GameObject> showObjs;
    protected override void OnTriggerEnter(Collider other)
    {
        if (!isEnter && IsPlayer(other.gameObject))
        {
            isEnter = true;
            StartCoroutine(ShowObj());
        }
    }

    IEnumerator ShowObj()
    {
        var count = showObjs.Count;
        for (int i = 0; i < count; i++)
        {
            var obj = showObjs[i];
            // Null entries are skipped without the one-frame wait.
            if (obj == null)
                continue;

            obj.gameObject.SetActive(true);

            yield return null;
        }

        Destroy(this.gameObject);
    }
}
