/*
 * Keeps a per-thread record of a ThreadType and a name in a named thread-local data slot.
 * Initialize attaches the record once per thread. The static queries read it back and return
 * Unknown or an empty string on threads that never called Initialize.
 */
using System;
using System.Threading;
using Debug = UnityEngine.Debug;

namespace Melvezo
{
    public class ThreadInfo
    {
        private const string DATASLOT_NAME = "ThreadInfo";

        private static LocalDataStoreSlot slot;

        static ThreadInfo()
        {
            // GetNamedDataSlot returns the same slot for the same name and creates it on first
            // use.
            slot = Thread.GetNamedDataSlot(DATASLOT_NAME);
        }

        public ThreadType ThreadType = ThreadType.Unknown;
        public string Name;

        // ============================================================
        // ## public - ThreadInfo

        public static ThreadInfo Current => Thread.GetData(slot) as ThreadInfo;

        public static bool Initialize(ThreadType type, string name = null)
        {
            ThreadInfo tinfo = Thread.GetData(slot) as ThreadInfo;
            if (null != tinfo)
            {
                // A repeat call with the same type and name is refused silently; only a different
                // type or name logs an error, and the first record is kept either way.
                if (tinfo.ThreadType != type || tinfo.Name != name)
                    Debug.LogError("ThreadInfo.Initialize(): Can't change thread type.");

                return false;
            }

            tinfo = new ThreadInfo();
            tinfo.ThreadType = type;
            tinfo.Name = name;

            Thread.SetData(slot, tinfo);
            return true;
        }

        public static ThreadType GetThreadType()
        {
            ThreadInfo tinfo = ThreadInfo.Current;
            return (null != tinfo) ? tinfo.ThreadType : Melvezo.ThreadType.Unknown;
        }

        public static bool IsMain()
        {
            return GetThreadType() == Melvezo.ThreadType.Main;
        }

        public static string GetName()
        {
            ThreadInfo tinfo = ThreadInfo.Current;
            return (null != tinfo) ? tinfo.Name : string.Empty;
        }

        public static int GetId()
        {
            return Thread.CurrentThread.ManagedThreadId;
        }
    }
}
