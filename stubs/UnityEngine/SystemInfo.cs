// Stands in for the Unity engine: UnityEngine.SystemInfo, a stand-in device with 4 GB of memory and no gyroscope.
using System;

namespace UnityEngine
{
	public static class SystemInfo
	{
		static readonly string deviceId = Guid.NewGuid().ToString("N");

		public static bool supports3DTextures => false;
		public static bool supportsGyroscope => false;
		public static int systemMemorySize => 4096;
		public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.Null;
		public static string deviceUniqueIdentifier => deviceId;
		public static string operatingSystem => Environment.OSVersion.ToString();
		public static string deviceModel => "StandIn";
	}
}
