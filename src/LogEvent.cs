/*
 * Forwards Unity's error and exception log messages to the Umeng analytics service. Start hooks
 * Application.logMessageReceived, HandleLog filters the messages by log type and formats them, and
 * SendLog submits each one as an "Error" event.
 */
using System.Text;
using System;
using UnityEngine;

public class LogEvent : SingletonDonDestroy<LogEvent>
{
    StringBuilder logBuilder = new StringBuilder();
    public override void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    void Start()
    {
        // Because the subscription happens here, messages logged before Start are not forwarded.
        Application.logMessageReceived += HandleLog;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void HandleLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            string messgae = string.Format("condition = {0} \n stackTrace = {1} \n type = {2}", condition, stackTrace, type);
            SendLog(messgae);
        }
    }

    public void SendLog(string message)
    {
        if (!string.IsNullOrEmpty(message))
        {
            Umeng.Analytics.Event("Error", message);
        }
    }
}
