/*
 * Sends OnJumpObs with its own GameObject when the player enters its trigger, after the base
 * trigger handling.
 */
using UnityEngine;

public class JumpObsBase : TriggerMoment
{
    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (IsPlayer(other.gameObject))
        {
            SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = EventNames.OnJumpObs,data =gameObject });
        }
    }
}
