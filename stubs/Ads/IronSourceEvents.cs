// Stand-in for the rewarded-video ad glue (IronSourceEvents), which the host places in scene 0: a
// video is always ready; showVideoAD "plays" it for one second of real time (a paused game does not
// stall it), then reports completion to the game the way the native SDK calls into Unity, by name:
// it finds the game's ADManager type, reads its static Instance (SingletonClass<ADManager>) and calls
// VideoCallBack. The first copy keeps itself across scenes; later copies (menu reloads) remove themselves.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class IronSourceEvents : MonoBehaviour
{
    public static IronSourceEvents Instance;

    const float VideoSeconds = 1f;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool isReadyVideoAd()
    {
        return true;
    }

    public void showVideoAD()
    {
        ServiceLog.Record("IronSource", "rewarded video started");
        StartCoroutine(PlayVideo());
    }

    IEnumerator PlayVideo()
    {
        yield return new WaitForSecondsRealtime(VideoSeconds);
        ServiceLog.Record("IronSource", "rewarded video completed");
        foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type manager = assembly.GetType("ADManager");
            if (manager == null)
            {
                continue;
            }
            object instance = manager.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null, null);
            manager.GetMethod("VideoCallBack").Invoke(instance, null);
            yield break;
        }
    }
}
