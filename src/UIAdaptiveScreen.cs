/*
 * In Awake, sets the RectTransform's size to the camera's visible world-space width and height,
 * taken from the screen's corner points, times 100.
 */
using UnityEngine;

public class UIAdaptiveScreen : UIAdaptive
{
    public Camera cam;

    protected override void Awake()
    {
        base.Awake();
        if (cam == null)
        {
            cam = Camera.main;
        }
        var leftDo = cam.ScreenToWorldPoint(new Vector3(0, 0, 0));
        var rightUp = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        mRectTran.sizeDelta = new Vector2(rightUp.x - leftDo.x, -leftDo.y + rightUp.y) * 100;
    }
}
