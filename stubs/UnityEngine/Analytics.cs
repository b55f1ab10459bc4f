// Stand-in for part of the Unity engine: UnityEngine.Analytics. Events are accepted and sent nowhere.
using System.Collections.Generic;

namespace UnityEngine.Analytics {
	public static class Analytics {
		public static void CustomEvent(string customEventName) { }

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) { }
	}
}
