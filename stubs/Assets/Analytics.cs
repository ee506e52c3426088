// Stand-in for the engine's analytics service (UnityEngine.Analytics): custom events are logged
// instead of being sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics " + customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
