/*
 * Mirrors Unity log messages at or above MinLogLevel into the attached Text, newest first, capped
 * at MaxMessageCount lines.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class MobileLogger : CacheBehaviour
{
    [SerializeField] private int MaxMessageCount = 25;
    [SerializeField] private LogType MinLogLevel = LogType.Exception;

    List<string> RecentMessages = new List<string>();
    Text MyText;

    void OnEnable()
    {
        Application.logMessageReceived -= HandleLog;
        Application.logMessageReceived += HandleLog;

        MyText = GetComponent<Text>();
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string InMessage, string InStackTrace, LogType InLogType)
    {
        // LogType compares by enum value (Error 0, Assert 1, Warning 2, Log 3, Exception 4), so
        // the default Exception lets only exceptions through.
        if (InMessage != null && InLogType >= MinLogLevel)
        {
            // Trims the oldest entries until there is room for one more, e.g. with 25 the list
            // holds 24 before the insert.
            while (RecentMessages.Count > (MaxMessageCount - 1))
            {
                RecentMessages.RemoveAt(RecentMessages.Count - 1);
            }

            RecentMessages.Insert(0, (InLogType.ToString() + ": " + InMessage));

            string NewText = string.Empty;

            foreach(string Msg in RecentMessages)
            {
                NewText += Msg + "\n";
            }

            MyText.text = NewText;
        }
    }
}
