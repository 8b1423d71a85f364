// Stands in for the Unity engine: UnityEngine.KeyCode, key codes (those the game names).
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Return = 13,
		Escape = 27,
		Slash = 47,
		R = 114,
		UpArrow = 273,
		LeftArrow = 276,
		F12 = 293,
		LeftControl = 306,
	}
}
