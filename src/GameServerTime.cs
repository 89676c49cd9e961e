/*
 * Keeps a seconds clock that is seeded once from NetTime and then advanced locally. The first
 * callback sets curTime and the realtime reference and starts the timer; Update then adds whole
 * elapsed seconds and broadcasts "RefreshSeverTime". Fetching is skipped when offline or once the
 * timer has started; resuming from pause retries it, and every pause change is broadcast.
 */
using UnityEngine;
using System;
public class GameServerTime : Singleton<GameServerTime>
{
    public long curTime;
    float realtimeSinceStartup;
    public long CurTime
    {
        get
        {
            return curTime;
        }
    }

    void Start()
    {
        // A second instance returns here, so it neither persists across scenes nor fetches time.
        if (Singleton<GameServerTime>.Instance != null && Singleton<GameServerTime>.Instance != this)
        {
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        ToGetNetTime();
    }
    bool isStartTimer;

    /// <summary>
    /// One event object is reused for every tick broadcast.
    /// </summary>
    GameEvent ge = new GameEvent { eventName = "RefreshSeverTime" };
    void Update()
    {
        if (isStartTimer)
        {
            // Whole seconds only; the fractional remainder is kept because the reference moves
            // by exactly the seconds added.
            long v = (long)(Time.realtimeSinceStartup - realtimeSinceStartup);
            if (v >= 1)
            {
                // Frame stalls are added in one step, e.g. a 3.4 s stall adds 3 and keeps 0.4.
                curTime += v;
                realtimeSinceStartup += v;
                SingletonClass<EventMgr>.Instance.SendEvent(ge);                
            }
        }
    }
    
    public bool IsInInternet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    void ToGetNetTime()
    {
        if (!IsInInternet())
        {
            return;
        }
        if (isStartTimer)
        {
            return;
        }
        
        Singleton<NetTime>.Instance.GetNowTime(TimeCallback);
        
    }

    void TimeCallback(NetTime.TimePar tp)
    {
        // A TimeSpan over the raw ticks gives seconds since DateTime's zero (the start of year 1),
        // not since the Unix epoch.
        TimeSpan ts = new TimeSpan(tp.dt.Ticks);
        curTime = (long)ts.TotalSeconds;
        realtimeSinceStartup = Time.realtimeSinceStartup;
        isStartTimer = true;
    }

    void OnApplicationPause(bool isPause)
    {
        if (!isPause)
        {
            ToGetNetTime();
        }
        SingletonClass<EventMgr>.Instance.SendEvent(new GameEvent
        {
            eventName = "OnApplicationPauseState",
            data = isPause
         });
    }
}
