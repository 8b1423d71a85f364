/*
 * Counts open Suppress calls per managed thread ID, so nested Suppress/Unsuppress pairs on one
 * thread stack up without affecting other threads. One lock on the instance guards the shared
 * dictionary.
 */
using System.Collections.Generic;

namespace DrasaBex
{
    public class MultiThreadAssertDialogBoxPolicy : IAssertDialogBoxPolicy
    {
        /// <summary>
        /// Maps a thread ID to a positive count. An entry is removed when its count reaches zero,
        /// so the key being present means the thread is suppressed.
        /// </summary>
        Dictionary<int, int> suppressionPerThread = new Dictionary<int, int>();

        public void Suppress()
        {
            int currentThreadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
            lock (this)
            {
                int suppressionCount;
                if (this.suppressionPerThread.TryGetValue(currentThreadID, out suppressionCount))
                {
                    this.suppressionPerThread[currentThreadID] = suppressionCount + 1;
                }
                else
                {
                    this.suppressionPerThread[currentThreadID] = 1;
                }
            }
        }

        public void Unsuppress()
        {
            int currentThreadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
            lock (this)
            {
                // A thread with no entry makes the indexer throw KeyNotFoundException, so each
                // Unsuppress needs an earlier Suppress on the same thread.
                var suppressionCount = (this.suppressionPerThread[currentThreadID] - 1);
                this.suppressionPerThread[currentThreadID] = suppressionCount;

                if (suppressionCount == 0)
                {
                    this.suppressionPerThread.Remove(currentThreadID);
                }
            }
        }

        public bool IsSuppressed()
        {
            int currentThreadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
            lock (this)
            {
                return this.suppressionPerThread.ContainsKey(currentThreadID);
            }
        }
    }
}
