/*
 * Builds named mission events and sends them through the inherited analytics sender. A completion
 * carries the mission name and whether it was the first time; a failure carries only the name.
 */
using System.Collections.Generic;
using UnityEngine;

public class BatmanAnalytics : ToysAnalytics
{
    public static void SendMissionCompleteEvent(string MissionName, bool FirstTime)
    {
        Dictionary<string, object> AnalyticsDictionary = new Dictionary<string, object>();

        AnalyticsDictionary.Add("MissionName", MissionName);
        AnalyticsDictionary.Add("FirstTime", FirstTime);

        BatmanAnalytics.SendAnalyticsEvent("MissionComplete", AnalyticsDictionary);
    }

    public static void SendMissionFailureEvent(string MissionName)
    {
        Dictionary<string, object> AnalyticsDictionary = new Dictionary<string, object>();

        AnalyticsDictionary.Add("MissionName", MissionName);

        BatmanAnalytics.SendAnalyticsEvent("MissionFailed", AnalyticsDictionary);
    }
}
