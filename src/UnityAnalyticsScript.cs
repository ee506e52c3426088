using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Hands game events to the engine's analytics service.
/// </summary>
public class UnityAnalyticsScript : MonoBehaviour {
	public static UnityAnalyticsScript instance;

	void Awake () {
		instance = this;
	}

	public void AddUnityEvent (string eventName, Dictionary<string, object> eventData) {
		Analytics.CustomEvent (eventName, eventData);
	}
}
