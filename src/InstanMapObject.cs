/*
 * When the player first touches it and resName is set, loads that prefab from path under parent at
 * the local origin. It optionally attaches a GrassDestory using destroyDis, then destroys itself
 * even if loading returned null.
 */
using UnityEngine;

public class InstanMapObject : MapObject
{
    public Transform parent;

    public string path;

    public string resName;

    public float destroyDis = 30f;

    public bool isAddDestoryGrass = true;

    protected override void OnTriggerEnter(Collider other)
    {
        if ( ! isEnter && IsPlayer (other.gameObject) && ! string.IsNullOrEmpty (resName))
        {
            isEnter = true;
            GameObject obj = SingletonClass<GameManager>.Instance.LoadObj (path, resName, parent);
            if (obj != null)
            {
                obj.transform.localPosition = Vector3.zero;
                if (isAddDestoryGrass)
                {
                    obj.AddComponent<GrassDestory>().destoryDis = destroyDis;
                }
            }
            Destroy (this.gameObject);
        }
    }
}
