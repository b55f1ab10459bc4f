// Stand-in for part of the Unity engine: UnityEngine.Analytics. Events are accepted and sent nowhere.
using System.Collections.Generic;

namespace UnityEngine.Analytics {
	public enum AnalyticsResult {
		Ok = 0
	}

	public static class Analytics {
		public static AnalyticsResult CustomEvent(string customEventName) { return AnalyticsResult.Ok; }

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) { return AnalyticsResult.Ok; }
	}
}
