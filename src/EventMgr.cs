/*
 * Routes events by name: listeners register Action<GameEvent> callbacks under a string, and
 * SendEvent calls them in registration order with the same GameEvent object. EventNames holds the
 * shared name constants, and GameEvent carries the name, an untyped payload and an optional
 * action. Nothing is queued: SendEvent runs every listener synchronously before returning.
 */
using System.Collections.Generic;

public class GameEvent
{
    public string eventName = string.Empty;
    /// <summary>
    /// The payload type depends on the event: PlayerDied carries a string, PlayerByAttack a
    /// GameObject and the occlusion events an object[], so receivers must cast it.
    /// </summary>
    public object data;
    /// <summary>
    /// EventMgr never reads this action; it only travels to the listeners.
    /// </summary>
    public System.Action ac;
}
public class EventNames
{
    /// <summary>
    /// Each constant's value equals its own identifier. Dispatch matches these strings exactly,
    /// including case.
    /// </summary>
    public const string StartGame = "StartGame";
    public const string AtkPlayer = "AtkPlayer";
    public const string PlayerDied = "PlayerDied";
    public const string Shoot = "Shoot";
    public const string RefreshScore = "RefreshScore";
    public const string GetBox = "GetBox";
    public const string HitObs = "HitObs";

    public const string PlayerByAttack = "PlayerByAttack";
    public const string ChangeWeapBulletNum = "ChangeWeapBulletNum";
    public const string ToEquWeapWalletBullet = "ToEquWeapWalletBullet";

    public const string ToEquWeapWalletBulletCompleted = "ToEquWeapWalletBulletCompleted";
    public const string ChangeWeap = "ChangeWeap";
    public const string RefreshMapGroupIndex = "RefreshMapGroupIndex";
    public const string OnEnterOcclusionAction = "OnEnterOcclusionAction";
    public const string OnExitOcclusionAction = "OnExitOcclusionAction";
    public const string OnJumpObs = "OnJumpObs";

    public const string OnRefreshLanguage = "OnRefreshLanguage";
    public const string OnKillEnemy = "OnKillEnemy";
    public const string OnFireTimeRefresh = "OnFireTimeRefresh";
    public const string OnFireTimeEnd = "OnFireTimeEnd";
    public const string OnKillEnemyTimeEnd = "OnKillEnemyTimeEnd";
    public const string OnChangePerson = "OnChangePerson";
    public const string OnViewVideoSuccess = "OnViewVideoSuccess";
    public const string OnPaySuccess = "OnPaySuccess";
    public const string OnRestoreSuccess = "OnRestoreSuccess";
    public const string OnClickSwitchWeap = "OnClickSwitchWeap";
    public const string UpgradeWeap = "UpgradeWeap";
    public const string RefreshWeapDataInfo = "RefreshWeapDataInfo";
    public const string RefreshSeverTime = "RefreshSeverTime";
    public const string OnApplicationPauseState = "OnApplicationPauseState";
    public const string OnOpenUI = "OnOpenUI";
    public const string FreeGetBoxForVideo = "FreeGetBoxForVideo";
    public const string DragMapChangeChapter = "DragMapChangeChapter";
    public const string Guid_Weap = "Guid_Weap";
    public const string Guid_Close = "Guid_Close";
    public const string LVL_Complete = "LVL_Complete";
    public const string Start_InterPhone = "Start_InterPhone";
    public const string End_InterPhone = "End_InterPhone";
    public const string Close_InterPhone = "Close_InterPhone";
    public const string Task_Completed = "Task_Completed";
    public const string Task_Changed = "Task_Changed";
    public const string OnAnimationStart = "OnAnimationStart";
    public const string OnAnimationEnd = "OnAnimationEnd";
    public const string EquSanDan = "EquSanDan";
    public const string RelodWeap = "RelodWeap";
    public const string OnClickSelectWeapBtn = "OnClickSelectWeapBtn";
}
public class EventMgr : SingletonClass<EventMgr>
{
    /// <summary>
    /// One list per event name. Registering the same delegate twice adds it twice, and it then runs
    /// twice per send.
    /// </summary>
    public Dictionary<string, List<System.Action<GameEvent>>> events = new Dictionary<string, List<System.Action<GameEvent>>>();
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ClearAll()
    {
        // Drops every listener of every event, not just those of one name.
        events.Clear();
    }

    public void OnRegister(string eventName, System.Action<GameEvent> ac)
    {
        if (events.ContainsKey(eventName))
        {
            events[eventName].Add(ac);
        }
        else
        {
            events[eventName] = new List<System.Action<GameEvent>>() { ac };
        }
    }

    public void OnUnRegister(string eventName, System.Action<GameEvent> ac)
    {
        if (events.ContainsKey(eventName))
        {
            // List.Remove drops only the first matching entry, so a delegate registered twice
            // stays registered once.
            if (events[eventName].Contains(ac)) events[eventName].Remove(ac);
        }
    }

    public void SendEvent(GameEvent e)
    {
        if (events.ContainsKey(e.eventName))
        {
            // Count is read again on every pass and the index is checked, so a listener that
            // unregisters during dispatch causes no out-of-range access. Removing an earlier entry
            // shifts the list, however, so the next listener can be skipped for that send.
            for (int i = 0; i < events[e.eventName].Count; i++)
            {
                if (i >= events[e.eventName].Count)
                {
                    break;
                }
                // Null entries are skipped instead of throwing.
                if (events[e.eventName][i] != null)
                {
                    events[e.eventName][i](e);
                }
            }
        }
    }
}
