/*
 * Runs callbacks on one background thread in response to wait handles. The thread blocks in
 * WaitHandle.WaitAny over an array holding an exit event, a new-routine event and every registered
 * handle, and when a routine's handle is signaled it calls that routine's action there. Register
 * and Unregister can be called from other threads: they queue requests in newRoutines under
 * newRoutineLock and signal the new-routine event, and the worker merges them and rebuilds the
 * array. Cleanup signals exit and waits a bounded time before aborting.
 */
using System.Threading;
using Debug = UnityEngine.Debug;

using System;
using System.Collections.Generic;

namespace Melvezo
{
    public class SharedExecution
    {
        public class Routine
        {
            // No synchronization for Handle. Do not remove registered Handler from WaitHandle as possible.
            public WaitHandle Handle;
            public Action Action;
            /// <summary>
            /// True marks an unregister request, so MergeServiceCalls removes the routine with the
            /// matching Handle instead of adding this one.
            /// </summary>
            public bool Delete;
        }

        /// <summary>
        /// These are positions in entireHandles; WaitAny returns the lowest signaled index, so exit
        /// beats new routines, which beat routine handles.
        /// </summary>
        private enum Index
        {
            ExitCommand,
            NewServiceCommand,
            RoutineBase
        }

        private const float DEFAULT_WAIT_TIME = 0.2f;

        public bool IsInitialized => thread != null;
        /// <summary>
        /// Set last by ThreadCleanup; Cleanup spins on it to learn that the worker has finished.
        /// </summary>
        private bool threadTerminated;

        private Thread thread;
        private AutoResetEvent exitCommandEvent;
        private AutoResetEvent newRoutineCommandEvent;

        private WaitHandle[] entireHandles; // Entire array for WaitAny(). [0]: exit, [1]: new routine, [2~]: handles

        private object newRoutineLock = new object();
        private List<Routine> newRoutines = new List<Routine>(); // Sync ok
        private List<Routine> routines = new List<Routine>(); // No sync

        public SharedExecution()
        {
        }

        // =========================================================================================
        // ## public - SharedExecution

        public bool Initialize()
        {
            if (!UnityPlatform.IsThreadSupported)
                return false;

            lock (newRoutineLock)
            {
                // Checked under the lock so that two concurrent Initialize calls cannot both start
                // a thread.
                if (IsInitialized)
                    return false;

                exitCommandEvent = new AutoResetEvent(false);
                newRoutineCommandEvent = new AutoResetEvent(false);

                threadTerminated = false;

                thread = new Thread(MainWrap);
                thread.Name = nameof(SharedExecution);
                thread.Start();
                return true;
            }
        }

        public void Cleanup(float waitTime = DEFAULT_WAIT_TIME)
        {
            if (!UnityPlatform.IsThreadSupported)
                return;

            lock (newRoutineLock)
            {
                if (!IsInitialized)
                    return;

                // Requests not yet merged are dropped, since the worker exits before reading them.
                if (newRoutines.Count > 0)
                {
                    Debug.LogWarning("SharedExecution.ThreadCleanup(): Remained newRoutines.Count: " + newRoutines.Count);
                    newRoutines.Clear();
                }

                exitCommandEvent.Set();

                // Wait for sub-thread to exit. Too long waiting may cause ANR.
                TimeTracker timeTracker = TimeTracker.Create(waitTime > 0.0f ? waitTime : DEFAULT_WAIT_TIME, ClockType.DateTime);
                // Waits up to waitTime seconds, or 0.2 when waitTime is zero or negative; e.g.
                // Cleanup(0) waits 0.2 seconds, then aborts the thread and runs ThreadCleanup on
                // this thread.
                while (false == threadTerminated)
                {
                    if (timeTracker.IsIntervalOver)
                    {
                        Debug.LogError("SharedExecution.Cleanup(): Thread not exited. Abort.");

                        thread.Abort();
                        ThreadCleanup();
                        break;
                    }

                    // Sleep(0) only yields the time slice, so this loop busy-waits while holding
                    // newRoutineLock.
                    Thread.Sleep(0);
                }
            }
        }

        // sync
        public void Register(WaitHandle handle, Action action)
        {
            if (!UnityPlatform.IsThreadSupported)
            {
                Debug.LogError("SharedExecution.Register(): WebGL doesn't support Thread");
                return;
            }

            if (null == handle || null == action)
            {
                Debug.LogError("SharedExecution.Register(): Invalid Parameters");
                return;
            }

            var routine = new Routine();
            routine.Handle = handle;
            routine.Action = action;

            lock (newRoutineLock)
            {
                if (!IsInitialized)
                {
                    Debug.LogError("SharedExecution.Register(): Accessing after cleaning up.");
                    return;
                }

                newRoutines.Add(routine);
                // Wakes the worker so that it merges the new routine and also waits on its handle.
                newRoutineCommandEvent.Set();
            }
        }

        /// <summary>
        /// Matches by Handle only, without comparing the action. It returns true when the request
        /// is accepted, not when the routine is known to exist; an unknown handle is reported later
        /// by MergeServiceCalls.
        /// </summary>
        public bool Unregister(WaitHandle handle, Action action)
        {
            if (!UnityPlatform.IsThreadSupported)
            {
                Debug.LogError("SharedExecution.Unregister(): WebGL doesn't support Thread");
                return false;
            }

            if (null == handle || null == action)
            {
                Debug.LogError("SharedExecution.Register(): Invalid Parameters");
                return false;
            }

            var routine = new Routine();
            routine.Handle = handle;
            routine.Action = action;
            routine.Delete = true;

            lock (newRoutineLock)
            {
                if (!IsInitialized)
                {
                    Debug.LogError("SharedExecution.Register(): Accessing after cleaning up.");
                    return false;
                }

                // If a Register for this handle is still pending, dropping it cancels both
                // requests and nothing reaches the worker.
                for (int i = 0; i < newRoutines.Count; i++)
                {
                    Routine r = newRoutines[i];
                    if (r.Handle == routine.Handle)
                    {
                        newRoutines.RemoveAt(i);
                        return true;
                    }
                }

                newRoutines.Add(routine);
                newRoutineCommandEvent.Set();
            }

            return true;
        }

        // =========================================================================================
        // ## private

        private void MainWrap()
        {
            // Any exception that escapes Main is logged and ends the thread.
            try
            {
                Main();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private void Main()
        {
            PrepareHandles();

            while (true)
            {
                // WaitAny accepts at most 64 handles, so at most 62 routines fit; beyond that it
                // throws and MainWrap ends the thread.
                int index = WaitHandle.WaitAny(entireHandles);

                if ((int)Index.ExitCommand == index)
                {
                    break;
                }
                else if (index == (int)Index.NewServiceCommand)
                {
                    MergeServiceCalls();
                    // The array must be rebuilt after every change to routines, because WaitAny
                    // indexes map straight onto positions in routines.
                    PrepareHandles();
                }
                else
                {
                    // E.g. index 3 maps to routines[1].
                    int routinesIndex = index - (int)Index.RoutineBase;
                    Routine routine = routines[routinesIndex];

                    try
                    {
                        routine.Action();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                        // A routine that throws is removed permanently and the array is rebuilt so
                        // that the indexes stay aligned.
                        routines.RemoveAt(routinesIndex);
                        PrepareHandles();
                    }
                }
            }

            ThreadCleanup();
        }

        private void PrepareHandles()
        {
            entireHandles = new WaitHandle[2 + routines.Count];
            entireHandles[(int)Index.ExitCommand] = exitCommandEvent;
            entireHandles[(int)Index.NewServiceCommand] = newRoutineCommandEvent;

            for (int i = 0; i < routines.Count; i++)
                entireHandles[(int)Index.RoutineBase + i] = routines[i].Handle;
        }

        private void MergeServiceCalls()
        {
            // Requests are applied in the order they were queued; an unregister removes only the
            // first routine with that handle.
            lock (newRoutineLock)
            {
                for (int i = 0; i < newRoutines.Count; i++)
                {
                    Routine n = newRoutines[i];

                    if (n.Delete)
                    {
                        bool found = false;
                        for (int j = 0; j < routines.Count; j++)
                        {
                            Routine r = routines[j];
                            if (r.Handle == n.Handle)
                            {
                                routines.RemoveAt(j);
                                found = true;
                                break;
                            }
                        }

                        if (false == found)
                        {
                            Debug.LogError("SharedExecution.MergeServiceCalls(): Failed to unregister");
                        }
                    }
                    else
                    {
                        routines.Add(n);
                    }
                }

                newRoutines.Clear();
            }
        }

        /// <summary>
        /// Runs on the worker after the loop ends, or on the caller after Abort; the events are
        /// closed and nulled, and leftover routines are reported and cleared.
        /// </summary>
        private void ThreadCleanup()
        {
            if (null != exitCommandEvent)
            {
                exitCommandEvent.Close();
                exitCommandEvent = null;
            }

            if (null != newRoutineCommandEvent)
            {
                newRoutineCommandEvent.Close();
                newRoutineCommandEvent = null;
            }

            if (routines.Count > 0)
            {
                Debug.LogWarning("SharedExecution.ThreadCleanup(): Remained routines.Count: " + routines.Count);
                routines.Clear();
            }

            thread = null;

            // Set after everything else, so that Cleanup's wait ends only once the state has been
            // reset.
            threadTerminated = true;
        }
    }
}
