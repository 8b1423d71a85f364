// Stands in for the Unity engine: UnityEngine.Analytics.AnalyticsResult, the outcome of an analytics call.
namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok,
		NotInitialized,
		AnalyticsDisabled,
	}
}
