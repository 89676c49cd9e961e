/*
 * Tags an object with an ObjName; subclasses look up components on it or its parents.
 */
using UnityEngine;

public class ObjModel : MonoBehaviour
{
    public ObjName objName;

    protected T GetParentObj<T>()
    {
        return transform.GetComponentInParent<T>();
    }
}
