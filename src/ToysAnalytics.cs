/*
 * Wraps Unity Analytics custom events. Each sender packs its parameters into a dictionary and
 * passes it with an event name to SendAnalyticsEvent, which logs any result other than Ok.
 * BatmanAnalytics reaches the same sender through inheritance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class ToysAnalytics
{
	public static void SendEnterLevelEvent(string SceneName)
    {
        Dictionary<string, object> AnalyticsDictionary = new Dictionary<string, object>();

        AnalyticsDictionary.Add("SceneName", SceneName);
        
        ToysAnalytics.SendAnalyticsEvent("LoadScene", AnalyticsDictionary);
    }

    public static void SendLevelCompleteEvent(string SceneName, bool FirstTime, int PlayThrough)
    {
        Dictionary<string, object> AnalyticsDictionary = new Dictionary<string, object>();

        AnalyticsDictionary.Add("SceneName", SceneName);
        AnalyticsDictionary.Add("FirstTime", FirstTime);
        AnalyticsDictionary.Add("PlayThrough", PlayThrough);

        ToysAnalytics.SendAnalyticsEvent("LevelComplete", AnalyticsDictionary);
    }

    public static void SendGameCompleteEvent()
    {
        // Passes null for parameters, since this event carries none.
        ToysAnalytics.SendAnalyticsEvent("GameComplete", null);
    }

    public static void SendIncompatibleControllerEvent(uint ControllerID)
    {
        Dictionary<string, object> AnalyticsDictionary = new Dictionary<string, object>();

        AnalyticsDictionary.Add("ControllerID", ControllerID);

        ToysAnalytics.SendAnalyticsEvent("IncompatibleController", AnalyticsDictionary);
    }

	public static void SendAnalyticsEvent(string EventName, Dictionary<string, object> EventDictionary)
    {
        // The returned AnalyticsResult is the only failure signal checked; a non-Ok result is
        // logged with Debug.Log, not as an error, and is not retried.
        AnalyticsResult AnalyticsResultOutput = Analytics.CustomEvent(EventName, EventDictionary);
        if (AnalyticsResultOutput != AnalyticsResult.Ok)
        {
            Debug.Log("SendAnalyticsEvent, " + EventName + "failed with result: " + AnalyticsResultOutput);
        }
    }
}
