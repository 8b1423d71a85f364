// Stands in for the Unity engine: UnityEngine.Time, the clock the frame loop (StandIn.EngineLoop) advances each frame.
namespace UnityEngine
{
	public partial class Time
	{
		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }

		public static float unscaledTime { get; internal set; }

		public static float unscaledDeltaTime { get; internal set; }

		public static float fixedTime { get; internal set; }

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float fixedUnscaledTime => fixedTime;

		public static float timeScale { get; set; } = 1f;

		public static int frameCount { get; internal set; }

		// The stand-in's unscaled clock: frames pass at a fixed rate, so runs are repeatable.
		public static float realtimeSinceStartup => unscaledTime;

		public static double realtimeSinceStartupAsDouble => unscaledTime;

		public static float timeSinceLevelLoad => time - LevelLoadTime;

		internal static float LevelLoadTime;
	}
}
