// Stand-in for the engine's UnityEngine.Analytics: CustomEvent sends nothing; it keeps each event's
// name and values in "sent", which the host controls read and clear.
using System.Collections.Generic;

namespace UnityEngine.Analytics {
	public enum AnalyticsResult {
		Ok,
		NotInitialized,
		AnalyticsDisabled
	}

	public static class Analytics {
		internal static readonly List<KeyValuePair<string, IDictionary<string, object>>> sent = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			return AnalyticsResult.Ok;
		}
	}
}
