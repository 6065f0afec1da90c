// Stand-in for Unity Analytics (UnityEngine.Analytics): custom events are logged and kept in a list that can be read.
using System;
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	public static class Analytics
	{
		/// <summary>Stand-in: every event sent, its name and a copy of its data, oldest first.</summary>
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> events = new List<KeyValuePair<string, Dictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			var data = eventData != null ? new Dictionary<string, object>(eventData) : new Dictionary<string, object>();
			var parts = new List<string>();
			foreach (KeyValuePair<string, object> kv in data)
			{
				parts.Add(kv.Key + "=" + kv.Value);
			}
			Debug.Log("Analytics event " + customEventName + " {" + string.Join(", ", parts) + "}");
			events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));
			return AnalyticsResult.Ok;
		}
	}
}
