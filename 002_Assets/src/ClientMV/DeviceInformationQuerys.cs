/*
 * Queries for device free storage, available memory and total memory in bytes; the [QueryReply]
 * fields carry the answer, and IsExternalStorage picks the storage to check.
 */
using Melvezo;

namespace ClientMV
{
    public class GetDeviceUsableStorageByteSize : QueryBase
    {
        public bool IsExternalStorage;
        [QueryReply] public ulong DeviceFreeSpaceSize;
    }

    public class GetDeviceAvailableMemoryByteSize : QueryBase
    {
        [QueryReply]
        public ulong DeviceAvailableMemoryByteSize;
    }

    public class GetDeviceTotalMemoryByteSize : QueryBase
    {
        [QueryReply]
        public ulong DeviceTotalMemoryByteSize;
    }
}
