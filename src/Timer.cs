using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Countdown on its own GameObject, ticking with Time.deltaTime. onUpdate gets the progress 0..1
/// each frame; onEnd runs once when the time is up, after which the timer can be restarted.
/// </summary>
public class Timer : MonoBehaviour
{
    static Dictionary<string, Timer> timers = new Dictionary<string, Timer>();

    float duration;
    float elapsed;
    bool isTiming;
    Action onEnd;
    Action<float> onUpdate;

    /// <summary>
    /// True while counting.
    /// </summary>
    public bool IsTimer
    {
        get { return isTiming; }
    }

    /// <summary>
    /// Returns the live timer of this name, or a new one on a new GameObject of that name.
    /// </summary>
    public static Timer createTimer(string name)
    {
        Timer timer;
        if (timers.TryGetValue(name, out timer) && timer != null)
        {
            return timer;
        }
        timer = new GameObject(name).AddComponent<Timer>();
        timers[name] = timer;
        return timer;
    }

    public void startTiming(float duration, Action onEnd, Action<float> onUpdate = null)
    {
        this.onEnd = onEnd;
        this.onUpdate = onUpdate;
        reStartTimer(duration);
    }

    public void reStartTimer(float duration)
    {
        this.duration = duration;
        reStartTimer();
    }

    /// <summary>
    /// Starts again from zero with the last duration.
    /// </summary>
    public void reStartTimer()
    {
        elapsed = 0;
        isTiming = true;
    }

    void Update()
    {
        if (!isTiming)
        {
            return;
        }
        elapsed += Time.deltaTime;
        float progress = duration > 0 ? Mathf.Clamp(elapsed / duration, 0f, 1f) : 1f;
        if (onUpdate != null)
        {
            onUpdate(progress);
        }
        if (progress >= 1f)
        {
            // Cleared before onEnd so that onEnd may restart the timer.
            isTiming = false;
            if (onEnd != null)
            {
                onEnd();
            }
        }
    }
}
