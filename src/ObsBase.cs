/*
 * Sends HitObs with its own GameObject when the player enters its trigger, after the base trigger
 * handling.
 */
using UnityEngine;

public class ObsBase : TriggerMoment
{
    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (IsPlayer(other.gameObject))
        {
            SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = EventNames.HitObs, data = gameObject });
        }
    }
}
