/*
 * Queries the Android activity through JNI for free storage, free memory and total memory, each in
 * bytes. Every call looks up the current activity again, and the Java long it returns is cast to
 * ulong.
 */
using UnityEngine;

namespace ClientMV
{
    public class DeviceInformationHandler : MonoBehaviour
    {
        /// <summary>
        /// isExternal is passed to the activity unchanged to choose which storage is measured.
        /// </summary>
        public ulong GetAvailableStorageByteSize(bool isExternal)
        {
            var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

            return (ulong)currentActivity.Call<long>("CallNativeGetAvailableStorageByteSize", isExternal);
        }

        public ulong GetAvailableMemoryByteSize()
        {
            var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

            return (ulong)currentActivity.Call<long>("CallNativeGetAvailableMemoryByteSize");
        }

		public ulong GetTotalMemoryByteSize()
		{
			var unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			var currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

			return (ulong)currentActivity.Call<long>("CallNativeGetTotalMemoryByteSize");
		}
    }
}
