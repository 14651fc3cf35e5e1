// Stand-in for Unity Analytics, the VR device query and the video module: analytics events are
// recorded and printed, no VR device is present (the headset is the ALPS stand-in), and nothing of
// the video module is used.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "{}" : "{" + string.Join(", ", eventData.Select(pair => pair.Key + ": " + pair.Value)) + "}";
            Debug.Print("analytics", customEventName + " " + data);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.VR
{
    public static class VRDevice
    {
        public static bool isPresent
        {
            get { return false; }
        }
    }
}

namespace UnityEngine.Video
{
    /// <summary>OTAPlugin.cs imports this namespace but uses none of it.</summary>
    internal static class VideoModule
    {
    }
}
