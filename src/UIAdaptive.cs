/*
 * Base for components that resize their own RectTransform to match another by copying its
 * sizeDelta; the RectTransform is fetched once in Awake.
 */
using UnityEngine;

public class UIAdaptive : MonoBehaviour
{
    protected RectTransform mRectTran;

    protected virtual void Awake()
    {
        if (mRectTran == null)
        {
            mRectTran = GetComponent<RectTransform>();
        }
    }

    protected virtual void AdaptiveToObject(RectTransform obj)
    {
        mRectTran.sizeDelta = obj.sizeDelta;
    }
}
