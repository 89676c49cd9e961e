/*
 * Reports the player entering and leaving its trigger as OnEnterOcclusionAction and
 * OnExitOcclusionAction. Both send an object[] holding this GameObject and occlusAction, so
 * listeners learn which side occludes.
 */
using UnityEngine;

public class OcclusionObsBase : TriggerMoment
{
    /// <summary>
    /// 遮挡方位类型
    /// </summary>
    public OnOcclusionActionType occlusAction = OnOcclusionActionType.Left;
    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        if (IsPlayer(other.gameObject))
        {
            SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = EventNames.OnEnterOcclusionAction ,data = new object[] {gameObject, occlusAction } });
        }
    }

    protected override void OnTriggerExit(Collider other)
    {
        base.OnTriggerExit(other);
        if (IsPlayer(other.gameObject))
        {
            SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent() { eventName = EventNames.OnExitOcclusionAction ,data = new object[] {gameObject,occlusAction} });
        }
    }
}
