// Stands in for the Unity engine: UnityEngine.Application, withdrawing a quit that was asked for.
namespace UnityEngine
{
	public partial class Application
	{
		public static void CancelQuit() => QuitRequested = false;
	}
}
