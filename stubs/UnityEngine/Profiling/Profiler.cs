// Stands in for the Unity engine: UnityEngine.Profiling.Profiler, memory figures of engine objects.
namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		// A texture's pixel memory at four bytes a pixel; other objects report none.
		public static long GetRuntimeMemorySizeLong(Object o) => o is Texture t ? (long)t.width * t.height * 4 : 0L;
	}
}
