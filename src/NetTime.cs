/*
 * Fetches a time string over HTTP and hands the parsed DateTime to a caller's callback. GetNowTime
 * starts a coroutine that waits for the download, stores the callback and passes the response text
 * to SplitTime. When the text won't parse, the callback still fires, with the device's local time
 * instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class NetTime : Singleton<NetTime>
{
    public class TimePar
    {
        public DateTime dt;
    }
    public string timeURL = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";
    public int year;
    public int mouth;
    public int day;
    public int hour;
    public int min;
    public int sec;

    System.Action<TimePar> callBack;
    void Start()
    {
        if (Singleton<NetTime>.Instance != null && Singleton<NetTime>.Instance != this)
        {
            return;
        }
        DontDestroyOnLoad(this.gameObject);
    }
    public void GetNowTime(System.Action<TimePar> callBack)
    {
        // Each request keeps its own callback, so a second call before the first finishes does
        // not take the first one's answer.
        StartCoroutine(GetTime(callBack));
    }

    IEnumerator GetTime(System.Action<TimePar> callBack)
    {
        WWW www = new WWW(timeURL);
        while(!www.isDone)
        {
            yield return www;
        }
        this.callBack = callBack;
        SplitTime(www.text);        
        www.Dispose();
    }

    void SplitTime(string dateTime)
    {
        try
        {
            // Convert.ToDateTime parses with the current culture's rules.
            DateTime dt = Convert.ToDateTime(dateTime);
            if (callBack != null)
            {
                callBack(new TimePar { dt=dt});
            }
        }
        catch (Exception)
        {
            if (callBack != null)
            {
                // Any exception from parsing falls back to the device clock via DateTime.Now, and
                // the caller gets no sign that it was a fallback.
                callBack(new TimePar { dt = System.DateTime.Now });
            }
        }

    }

   

}
