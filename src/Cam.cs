/*
 * Start caches this object's Camera for Update and logs an angle across the view's bottom edge at
 * depth dis; Update outlines the view rectangle at that depth each frame in yellow.
 */
using UnityEngine;

public class Cam : MonoBehaviour
{
    Camera ca;

    public float dis = 10f;

    void Start()
    {
        ca = GetComponent<Camera>();

        Vector3 downLeft = ca.ViewportToWorldPoint(new Vector3(0f, 0f, dis));
        Vector3 downRight = ca.ViewportToWorldPoint(new Vector3(1f, 0f, dis));
        // Keeps the camera's x and z but the bottom edge's y; for an unrotated camera at the
        // origin, corners (-w, y, dis) and (w, y, dis) give 90 degrees when w equals dis.
        Vector3 center = new Vector3(this.transform.position.x, downLeft.y, this.transform.position.z);

        Vector3 left = Vector3.Normalize(downLeft - center);
        Vector3 right = Vector3.Normalize(downRight - center);

        float angel = Vector3.Angle(left, right);

        Debug.Log(angel);
    }

    void Update()
    {
        Vector3 downLeft = ca.ViewportToWorldPoint(new Vector3(0f, 0f, dis));
        Vector3 downRight = ca.ViewportToWorldPoint(new Vector3(1f, 0f, dis));
        Vector3 topRight = ca.ViewportToWorldPoint(new Vector3(1f, 1f, dis));
        Vector3 topLeft = ca.ViewportToWorldPoint(new Vector3(0f, 1f, dis));
        Debug.DrawLine(downLeft, downRight, Color.yellow);
        Debug.DrawLine(downRight, topRight, Color.yellow);
        Debug.DrawLine(topRight, topLeft, Color.yellow);
        Debug.DrawLine(topLeft, downLeft, Color.yellow);
    }
}
