// Stand-in for EasyTouch 3's virtual joystick (EasyJoystick, MovingJoystick): nothing is drawn. The
// host's `joy` command works the stick through HostMove / HostMoveEnd; as in EasyTouch, a held stick
// raises On_JoystickMove every frame (from the Update of an EasyJoystick in the scene) and its
// release raises On_JoystickMoveEnd once.
using UnityEngine;

public class MovingJoystick
{
    public Vector2 joystickValue;
}

public class EasyJoystick : MonoBehaviour
{
    public delegate void JoystickMoveHandler(MovingJoystick move);
    public delegate void JoystickMoveEndHandler(MovingJoystick move);

    public static event JoystickMoveHandler On_JoystickMove;
    public static event JoystickMoveEndHandler On_JoystickMoveEnd;

    static bool held;
    static Vector2 heldValue;
    /// <summary>The one joystick that raises the held events, so two sticks do not double them.</summary>
    static EasyJoystick driver;

    /// <summary>Whether the stick is shown; the game hides it outside play.</summary>
    public bool visible = true;

    /// <summary>Input hook for the host: the stick is held at value (x and y in -1..1) until released.</summary>
    public static void HostMove(Vector2 value)
    {
        held = true;
        heldValue = value;
    }

    /// <summary>Input hook for the host: the stick is let go.</summary>
    public static void HostMoveEnd()
    {
        if (!held)
        {
            return;
        }
        held = false;
        if (On_JoystickMoveEnd != null)
        {
            On_JoystickMoveEnd(new MovingJoystick { joystickValue = new Vector2(0, 0) });
        }
    }

    void Update()
    {
        if (driver == null)
        {
            driver = this;
        }
        if (driver == this && held && On_JoystickMove != null)
        {
            On_JoystickMove(new MovingJoystick { joystickValue = heldValue });
        }
    }
}
