// Stands in for the Unity engine: UnityEngine.SystemLanguage, the language of the device.
namespace UnityEngine
{
	public enum SystemLanguage
	{
		English = 10,
		Japanese = 22,
		Korean = 23,
		Unknown = 42,
	}
}
