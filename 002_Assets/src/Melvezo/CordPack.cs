/*
 * Keeps a registry of Cords keyed by managed thread id and, when a Cord has a name, by name, with
 * both maps guarded by one lock. Cords add themselves in Run and remove themselves at the end of
 * Main or in Abort, and callers look them up by id or name to post messages. Initialize suppresses
 * execution-context flow once. Cleanup sends StopCall to every registered Cord, waits, and can
 * abort whatever is still registered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Melvezo.Core;

namespace Melvezo
{
    /// <summary>
    /// 프로그램에서 실행되는 Cord 를 관리하는 객체.
    /// </summary>
    public class CordPack
    {
        /// <summary>
        /// Milliseconds Cleanup sleeps after sending StopCall, before it checks whether to abort.
        /// </summary>
        private const int DEFAULT_STOP_WAIT_MS = 100; // default: 0.1 seconds

        private object lockObj = new object();

        private Dictionary<int, Cord> idToCord = new Dictionary<int, Cord>();

        private Dictionary<string, Cord> nameToCord = new Dictionary<string, Cord>();

        public bool IsInitialized { get; private set; }

        public bool Initialize()
        {
            if (IsInitialized)
            {
                return true;
            }

            // AutoflowLogics 들은 Thread 생성시에 Main Thread 의 
            // ExecuteContext 가 자동으로 흐르는 것을 막기 위해서 이 함수를 사용한다.
            ExecutionContextEx.SuppressFlow();

            // Idempotent: a later call returns true without suppressing flow again.
            IsInitialized = true;
            return true;
        }

        public void Cleanup(int stopWaitTime = DEFAULT_STOP_WAIT_MS, bool forceAbort = false)
        {
            if (IsInitialized == false)
            {
                return;
            }

            int cordsLeft;

            lock (lockObj)
            {
                // The count is taken under the lock; Cords may unregister themselves on their own
                // threads once it is released.
                cordsLeft = idToCord.Count;
                foreach (var pair in idToCord)
                {
                    var cord = pair.Value;
                    // Only queues the stop; each Cord leaves its loop on its own thread and
                    // removes itself through Unregister at the end of Main.
                    cord.Queue.EnqueueDispatch(null, null, new Cord.StopCall());
                }
            }

            if (cordsLeft == 0)
            {
                return;
            }

            // A fixed wait, not a join: Cords that have not finished by then stay registered
            // unless forceAbort is set.
            Thread.Sleep(stopWaitTime);

            if (forceAbort)
            {
                lock (lockObj)
                {
                    // Loops over a copy because Abort calls Unregister, which removes entries from
                    // idToCord; Monitor locks are reentrant, so that nested lock succeeds on this
                    // thread.
                    foreach (var pair in new List<KeyValuePair<int, Cord>>(idToCord))
                    {
                        var cord = pair.Value;
                        cord.Abort();
                    }

                    // We can omit Unregister() calls for all of cords,
                    // because Abort() call will do it instead of them.
                    idToCord.Clear();
                    nameToCord.Clear();
                }
            }

            IsInitialized = false;
        }

        //
        // 목록 관리.
        //
        public bool Register(Cord cord)
        {
            lock (lockObj)
            {
                string name = cord.Name;

                // Only non-empty names are checked for duplicates, so unnamed Cords never collide;
                // a duplicate id makes Dictionary.Add throw.
                if ((name.IsNullOrEmpty() == false) && (nameToCord.GetOrDefault(name) != null))
                {
                    UnityEngine.Debug.LogError("CordPack.Register(): Name already exist. " + name);
                    return false;
                }

                idToCord.Add(cord.Id, cord);

                if (name.IsNullOrEmpty() == false)
                {
                    nameToCord.Add(name, cord);
                }
            }

            return true;
        }

        public bool Unregister(Cord cord)
        {
            lock (lockObj)
            {
                lock (lockObj)
                {
                    // Logs and returns false for a Cord that is not registered, for example one
                    // already removed by Abort.
                    if (idToCord.Remove(cord.Id) == false)
                    {
                        UnityEngine.Debug.LogError("CordPack.Unregister(): No such Cord: " + cord.Id + " / " + cord.Name);
                        return false;
                    }

                    if (cord.Name.IsNullOrEmpty() == false)
                    {
                        nameToCord.Remove(cord.Name);
                    }
                }
            }

            return true;
        }

        //
        // 구하기.
        //
        public bool TryGet(int id, out Cord cord)
        {
            lock (lockObj)
            {
                // The lock keeps the lookup consistent with concurrent Register and Unregister
                // calls, but the returned Cord can still stop afterwards.
                return idToCord.TryGetValue(id, out cord);
            }
        }

        public bool TryGet(string name, out Cord cord)
        {
            lock (lockObj)
            {
                return nameToCord.TryGetValue(name, out cord);
            }
        }

        //
        // 자료 출력.
        //
        public string Dump()
        {
            StringBuilder builder = new StringBuilder();

            lock (lockObj)
            {
                builder.AppendFormat("Count: {0}\n", idToCord.Count);

                foreach (var pair in idToCord)
                {
                    var cord = pair.Value;
                    // A snapshot: IsRunning is read from this thread and can change right after.
                    builder.AppendFormat("  Id: {0}, Name: {1}, Running: {2}\n", cord.Id, cord.Name, cord.IsRunning);
                }
            }

            return builder.ToString();
        }
    }
}
