// Stands in for the Unity engine: UnityEngine.Analytics.Analytics, the engine's analytics service; it is not part of this build, so
// every call answers that analytics is disabled and nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static AnalyticsResult SetUserId(string userId) => AnalyticsResult.AnalyticsDisabled;

		public static AnalyticsResult SetUserGender(Gender gender) => AnalyticsResult.AnalyticsDisabled;

		public static AnalyticsResult FlushEvents() => AnalyticsResult.AnalyticsDisabled;

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) => AnalyticsResult.AnalyticsDisabled;

		public static AnalyticsResult CustomEvent(string customEventName, Vector3 position) => AnalyticsResult.AnalyticsDisabled;
	}
}
