/*
 * Queries the Android activity for storage and memory sizes in bytes by calling native Java
 * methods by name through Unity's Java bridge.
 */
using Melvezo;
using UnityEngine;

namespace ClientMV
{
    public class DeviceInformationHandler : MonoBehaviour
    {
        public ulong GetAvailableStorageByteSize(bool isExternal)
        {
            // Each method fetches the current activity afresh on every call, so nothing is cached,
            // and the Java long result is cast to ulong.
            AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject ajo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
            return (ulong)ajo.Call<long>("CallNativeGetAvailableStorageByteSize", isExternal);
        }

        public ulong GetAvailableMemoryByteSize()
        {
            AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject ajo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
            return (ulong)ajo.Call<long>("CallNativeGetAvailableMemoryByteSize");
        }

        public ulong GetTotalMemoryByteSize()
        {
            AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject ajo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
            return (ulong)ajo.Call<long>("CallNativeGetTotalMemoryByteSize");
        }
    }
}
