// Stands in for the Unity engine: UnityEngine.Analytics.Gender.
namespace UnityEngine.Analytics
{
	public enum Gender
	{
		Male,
		Female,
		Unknown,
	}
}
