// Stand-in for the engine's analytics service (UnityEngine.Analytics): custom events are logged and
// kept in `events` instead of being sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static readonly List<(string name, IDictionary<string, object> data)> events = new List<(string, IDictionary<string, object>)>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            events.Add((customEventName, eventData));
            Debug.Log("Analytics " + customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
