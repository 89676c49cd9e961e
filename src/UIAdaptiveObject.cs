/*
 * Copies the size of an assigned target RectTransform in Start, and does nothing when no target is
 * set.
 */
using UnityEngine;

public class UIAdaptiveObject : UIAdaptive
{
    public RectTransform adaptiveObjRectTran;

    protected virtual void Start()
    {
        if (adaptiveObjRectTran != null)
        {
            AdaptiveToObject(adaptiveObjRectTran);
        }
    }
}
