/*
 * Spins the object each frame about X or Z by a fixed amount per frame. For Y, it turns the object
 * in world space while its local Y angle is under Y_Angle, slowing by the frame time each frame
 * but never below 0.2 per frame.
 */
using UnityEngine;

public class SelfRotating : MonoBehaviour
{
    public enum RotateType
    {
        X,
        Y,Z
    }
    public float speed = 10;
    public RotateType rotate = RotateType.Z;
	float startSpeed;
    float frameTime;
    public float Y_Angle = 30;
    
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        switch (rotate)
        {
            case RotateType.X:
                transform.Rotate(Vector3.left * speed);

                break;
            case RotateType.Y:
                if (transform.localEulerAngles.y < Y_Angle)
                {
                    transform.Rotate(Vector3.up * startSpeed,Space.World);
                    frameTime = Time.deltaTime;
                    if (startSpeed - frameTime > 0.2f)
                    {
                        startSpeed -= frameTime;
                    }
                }
                break;
            case RotateType.Z:
                transform.Rotate(Vector3.forward * speed);
                break;
        }
    }
    private void OnEnable()
    {
        // Each enable restarts the Y turn at full speed.
        startSpeed = speed;
        frameTime = 0;
    }
}
