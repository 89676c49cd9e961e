/*
 * Resizes to match the assigned target or, when none is set, the parent's RectTransform.
 */
using UnityEngine;

public class UIAdaptiveParent : UIAdaptiveObject
{
    protected override void Start()
    {
        if (adaptiveObjRectTran == null)
        {
            adaptiveObjRectTran = transform.parent.GetComponent<RectTransform>();
        }
        AdaptiveToObject(adaptiveObjRectTran);
    }
}
