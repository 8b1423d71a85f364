/*
 * Runs cooperative chores in phases of a frame: each chore is stepped, and the kind of yield it
 * returns decides where it waits. It can wait in a fixed-update, update or display queue, in a
 * time-ordered queue, or in a per-signal waiter list. The host calls FixedUpdate, PreUpdate,
 * Update, EndFrame and OnDisplaying in that order each frame, or calls Service, which does the
 * same. During Update, chores woken by time or by a synced signal are added to the update queue
 * before it runs, so they step in that same pass. Signals that need syncing go through
 * lock-guarded structures so other threads can trigger them; the main thread picks up their
 * waiters in Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Melvezo
{
    public class ChoreScheduler
    {
        /// <summary>
        /// CurrentPhase is what decides where OnDisplaying and Time yields are placed, so the host
        /// must keep it current through PreUpdate, EndFrame and OnDisplaying.
        /// </summary>
        public enum Phase
        {
            FixedUpdate,
            Update,
            OnDisplaying
        }

        public Phase CurrentPhase;

        /// <summary>
        /// Chores that yield during a pass go into Next, and the swap at end of frame makes them
        /// Current for the next frame's pass.
        /// </summary>
        FrameQueue fixedUpdateQueue = new FrameQueue();
        FrameQueue updateQueue = new FrameQueue();
        FrameQueue displayingQueue = new FrameQueue();
        /// <summary>
        /// Keyed by AwakeTime; the wake loop stops at the first chore not yet due, so it relies on
        /// PeekValue returning the smallest key.
        /// </summary>
        PriorityQueue<float, Chore> timeQueue = new PriorityQueue<float, Chore>();
        /// <summary>
        /// Time sleepers that yielded during the FixedUpdate phase are held here for one Update
        /// before they join timeQueue.
        /// </summary>
        List<Chore> nextFrameTimeSleepings = new List<Chore>();

        /// <summary>
        /// Waiters on signals that don't need syncing; only the main thread reads or writes it, so
        /// it is used without the lock.
        /// </summary>
        Dictionary<ChoreSignal, List<Chore>> signalMap = new Dictionary<ChoreSignal, List<Chore>>();

        /// <summary>
        /// Guards syncSignalMap and syncedChores, which a signal triggered from another thread can
        /// change.
        /// </summary>
        object lockObj = new object();
        Dictionary<ChoreSignal, List<Chore>> syncSignalMap = new Dictionary<ChoreSignal, List<Chore>>();
        List<Chore> syncedChores = new List<Chore>();
        /// <summary>
        /// Swapped with syncedChores under the lock, so new triggers fill an empty list while the
        /// main thread works through this one without holding the lock.
        /// </summary>
        List<Chore> syncedChoresBuffer = new List<Chore>();

        public bool IsInitialized { get; private set; }

        public int Count
        {
            get
            {
                // Includes both halves of each FrameQueue and the synced chores already triggered
                // but not yet woken; the synced part is read under the lock.
                return fixedUpdateQueue.Count + updateQueue.Count + displayingQueue.Count + timeQueue.Count +
                    nextFrameTimeSleepings.Count + GetSignalMapChoreCount() + GetSyncSignalMapChoreCount();
            }
        }

        public ChoreScheduler()
        {
        }

        /// <summary>
        /// Only sets the flag; Cleanup does nothing until this has been called.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized) return;

            IsInitialized = true;
        }

        public void Cleanup()
        {
            if (!IsInitialized) return;

            // Clears every container, so every waiting chore is dropped and none of them is
            // stepped again.
            fixedUpdateQueue.Clear();
            updateQueue.Clear();
            displayingQueue.Clear();
            timeQueue.Clear();
            nextFrameTimeSleepings.Clear();
            signalMap.Clear();

            lock (lockObj)
            {
                syncSignalMap.Clear();
                syncedChores.Clear();
            }

            IsInitialized = false;
        }

        // schedule phase

        public void FixedUpdate()
        {
            // Each yield made here goes to Next, so a second call in the same frame finds Current
            // empty, and each chore steps at most once per frame in this phase.
            ExecuteQueue(fixedUpdateQueue.Current);
        }

        public void PreUpdate()
        {
            CurrentPhase = Phase.Update;
        }

        public void Update()
        {
            AwakeSynced();
            AwakeTimeSleepings();
            ExecuteQueue(updateQueue.Current);
        }

        public void EndFrame()
        {
            // Update and FixedUpdate yields collected this frame become next frame's work; the
            // phase goes back to FixedUpdate, so Time yields made between frames also take the
            // one-frame delay.
            fixedUpdateQueue.Swap();
            updateQueue.Swap();
            CurrentPhase = Phase.FixedUpdate;
        }

        public void OnDisplaying()
        {
            CurrentPhase = Phase.OnDisplaying;
            // The phase is OnDisplaying while this runs, so display yields made here go to Next
            // and wait for next frame's display pass.
            ExecuteQueue(displayingQueue.Current);
            displayingQueue.Swap();
            CurrentPhase = Phase.FixedUpdate;
        }

        public void Service()
        {
            // Drives a whole frame in the required order, for a host that has no separate engine
            // callbacks.
            FixedUpdate();
            PreUpdate();
            Update();
            EndFrame();
            OnDisplaying();
        }

        // public interfaces

        public void Schedule(Chore chore)
        {
            // Steps the chore right away, and its first yield places it; a chore that returns Done
            // here never enters any container.
            ExecuteChore(chore);
        }

        public bool CancelSchedule(Chore chore)
        {
            // The || stops at the first container that held the chore; the signal removals can
            // cancel a signal left with no waiters.
            return
                fixedUpdateQueue.Remove(chore) ||
                updateQueue.Remove(chore) ||
                displayingQueue.Remove(chore) ||
                nextFrameTimeSleepings.Remove(chore) ||
                timeQueue.Remove(chore) ||
                RemoveFromSignalMap(chore) ||
                RemoveFromSyncSignalMap(chore);
        }

        public void CustomExecute(Chore chore)
        {
            // For chores stepped by their own host: frame yields only set CustomUpdatable, so the
            // host steps the chore again. Time and Signal yields still wait in the scheduler, and
            // the wake paths set CustomUpdatable instead of queuing the chore.
            var type = chore.StepExecute();
            switch (type)
            {
                case Chore.YieldType.Done:
                    chore.CustomUpdatable = false;
                    break;
                case Chore.YieldType.Update:
                case Chore.YieldType.FixedUpdate:
                case Chore.YieldType.OnDisplaying:
                    chore.CustomUpdatable = true;
                    break;
                case Chore.YieldType.Time:
                    chore.CustomUpdatable = false;
                    // Unlike ExecuteChore, this ignores the phase and puts the chore in timeQueue
                    // at once, with no one-frame delay.
                    timeQueue.Enqueue(chore.AwakeTime, chore);
                    break;
                case Chore.YieldType.Signal:
                    chore.CustomUpdatable = false;
                    if (chore.Signal.SyncRequired)
                        WaitSignalSync(chore);
                    else
                        WaitSignal(chore);
                    break;
                default:
                    chore.CustomUpdatable = false;
                    Debug.LogError("ChoreScheduler.ExecuteCustomHostChore(): Invalid YieldType: " + type);
                    break;
            }
        }

        public void Trigger(ChoreSignal signal)
        {
            if (signal.SyncRequired)
            {
                lock (lockObj)
                {
                    // Waiters move to syncedChores and stay there until the next Update's
                    // AwakeSynced; the list goes back to SyncPool, the same pool WaitSignalSync
                    // took it from.
                    var chores = syncSignalMap.GetOrDefault(signal);
                    if (chores != null)
                    {
                        syncSignalMap.Remove(signal);
                        syncedChores.AddRange(chores);
                        chores.Clear();
                        GameSystem.SyncPool.Despawn(chores);
                    }
                }
            }
            else
            {
                var chores = signalMap.GetOrDefault(signal);
                if (chores != null)
                {
                    // The entry is removed before the waiters run, so a chore that waits on this
                    // signal again while stepping here gets a fresh list and does not grow the one
                    // being iterated.
                    signalMap.Remove(signal);

                    for (int i = 0; i < chores.Count; ++i)
                    {
                        var chore = chores[i];
                        if (chore.CustomHosting)
                        {
                            chore.CustomUpdatable = true;
                        }
                        else
                        {
                            ExecuteChore(chore);
                        }
                    }

                    chores.Clear();
                    GameSystem.Pool.Despawn(chores);
                }
            }
        }

        public void CancelChoresFromAssembly(Assembly assem)
        {
            // to make chore order (2) - (3), the backside's chore will be removed at first

            CancelChoreFromAssembly(assem, fixedUpdateQueue.Current);
            // Each queue half and container is snapshotted by CancelChoreFromAssembly before any
            // chore is cancelled, so cancels may change the source collections safely.
            CancelChoreFromAssembly(assem, fixedUpdateQueue.Next);

            CancelChoreFromAssembly(assem, updateQueue.Current);
            CancelChoreFromAssembly(assem, updateQueue.Next);

            CancelChoreFromAssembly(assem, displayingQueue.Current);
            CancelChoreFromAssembly(assem, displayingQueue.Next);

            CancelChoreFromAssembly(assem, timeQueue.Select(p => p.Value));
            CancelChoreFromAssembly(assem, nextFrameTimeSleepings);

            // (1)
            var signalMapChores = signalMap.Values.ToList();
            for (int i = 0; i < signalMapChores.Count; ++i)
            {
                var chores = signalMapChores[i];
                CancelChoreFromAssembly(assem, chores);
            }

            // (2)
            lock (lockObj)
            {
                var syncSignalMapChores = syncSignalMap.Values.ToList();
                for (int i = 0; i < syncSignalMapChores.Count; ++i)
                {
                    var chores = syncSignalMapChores[i];
                    CancelChoreFromAssembly(assem, chores);
                }

                // (3)
                CancelChoreFromAssembly(assem, syncedChores.ToList());
            }
        }

        // utilities

        void ExecuteQueue(List<Chore> queue)
        {
            // Count is read each time through, so chores added to this list during the loop are
            // also run in this pass.
            for (int i = 0; i < queue.Count; ++i)
            {
                var chore = queue[i];
                // The slot is nulled before stepping, so the running chore is no longer found in
                // Current while it executes.
                queue[i] = null;
                ExecuteChore(chore);
            }
            queue.Clear();
        }

        void ExecuteChore(Chore chore)
        {
            var type = chore.StepExecute();

            // schedule by yield type
            switch (type)
            {
                case Chore.YieldType.Done:
                    break;
                case Chore.YieldType.FixedUpdate:
                    fixedUpdateQueue.Next.Add(chore);
                    break;
                case Chore.YieldType.Update:
                    updateQueue.Next.Add(chore);
                    break;
                case Chore.YieldType.OnDisplaying:
                    {
                        // Outside the display phase, Current still has to run later this frame;
                        // for example, a chore that yields OnDisplaying during Update runs in the
                        // same frame's OnDisplaying.
                        if (CurrentPhase == Phase.OnDisplaying)
                            displayingQueue.Next.Add(chore);
                        else
                            displayingQueue.Current.Add(chore);
                    }
                    break;
                case Chore.YieldType.Time:
                    // Time yields made in the FixedUpdate phase are held back one Update cycle; in
                    // any other phase they enter timeQueue at once.
                    if (CurrentPhase == Phase.FixedUpdate)
                        nextFrameTimeSleepings.Add(chore);
                    else
                        timeQueue.Enqueue(chore.AwakeTime, chore);
                    break;
                case Chore.YieldType.Signal:
                    // (2) - (3)
                    if (chore.Signal.SyncRequired)
                        WaitSignalSync(chore);
                    else
                        WaitSignal(chore);
                    break;
                default:
                    Debug.LogError("ChoreScheduler.ExecuteChore(): Invalid YieldType: " + type);
                    break;
            }
        }

        void AwakeSynced()
        {
            lock (lockObj)
            {
                // Only the swap is done under the lock; the buffer is then processed without it.
                Util.Swap(ref syncedChores, ref syncedChoresBuffer);
            }

            for (int i = 0; i < syncedChoresBuffer.Count; ++i)
            {
                var chore = syncedChoresBuffer[i];

                // Woken chores without a custom host are added to updateQueue.Current, which
                // Update runs right after this.
                if (chore.CustomHosting)
                    chore.CustomUpdatable = true;
                else
                    updateQueue.Current.Add(chore);
            }

            syncedChoresBuffer.Clear();
        }

        void AwakeTimeSleepings()
        {
            float now = TimeEx.Time;
            while (timeQueue.Count > 0)
            {
                var chore = timeQueue.PeekValue();

                // For example, with now = 5.0 and keys 4.0 and 6.0, the chore at 4.0 wakes and the
                // loop stops at 6.0.
                if (now >= chore.AwakeTime)
                {
                    timeQueue.Dequeue();

                    if (chore.CustomHosting)
                        chore.CustomUpdatable = true;
                    else
                        updateQueue.Current.Add(chore);
                }
                else break;
            }

            // re-register after one frame passed
            for (int i = 0; i < nextFrameTimeSleepings.Count; ++i)
            {
                var chore = nextFrameTimeSleepings[i];
                timeQueue.Enqueue(chore.AwakeTime, chore);
            }

            nextFrameTimeSleepings.Clear();
        }

        int GetSignalMapChoreCount()
        {
            return signalMap.Sum(pair => pair.Value.Count);
        }

        int GetSyncSignalMapChoreCount()
        {
            lock (lockObj)
            {
                return syncSignalMap.Sum(pair => pair.Value.Count) + syncedChores.Count;
            }
        }

        void WaitSignal(Chore chore)
        {
            var chores = signalMap.GetOrDefault(chore.Signal);
            if (chores == null)
            {
                // Lists come from GameSystem.Pool, and Trigger returns them there.
                chores = GameSystem.Pool.Spawn<List<Chore>>();
                signalMap.Add(chore.Signal, chores);
            }

            chores.Add(chore);
        }

        void WaitSignalSync(Chore chore)
        {
            lock (lockObj)
            {
                // Checked under the same lock that Trigger takes, so a trigger that lands between
                // the check and registration can't be missed.
                if (chore.Signal.IsTriggered)
                {
                    // sync 된 chore 들을 모아 syncedChores 에 넣고 update 사이클에서 flush
                    syncedChores.Add(chore);
                }
                else
                {
                    var chores = syncSignalMap.GetOrDefault(chore.Signal);
                    if (chores == null)
                    {
                        chores = GameSystem.SyncPool.Spawn<List<Chore>>();
                        syncSignalMap.Add(chore.Signal, chores);
                    }

                    chores.Add(chore);
                }
            }
        }

        bool RemoveFromSignalMap(Chore chore)
        {
            var signal = chore.Signal;
            if (signal == null) return false;

            var chores = signalMap.GetOrDefault(signal);
            if (chores == null) return false;

            bool removed = chores.Remove(chore);
            // A signal that can't be shared and is left with no waiters is cancelled; the cancel's
            // trigger then removes and releases the empty list.
            if (chores.Count == 0 && !signal.IsSharable)
            {
                signal.Cancel();
            }

            return removed;
        }

        bool RemoveFromSyncSignalMap(Chore chore)
        {
            ChoreSignal cancelSignal = null;
            bool removed;

            var signal = chore.Signal;
            lock (lockObj)
            {
                // A chore with no signal, or whose signal has no waiter list, may already have
                // been triggered and be waiting in syncedChores.
                if (signal == null) return syncedChores.Remove(chore);

                var chores = syncSignalMap.GetOrDefault(signal);
                if (chores == null) return syncedChores.Remove(chore);

                removed = chores.Remove(chore);
                if (chores.Count == 0 && !signal.IsSharable)
                {
                    // 즉시 콜백이 호출될 수도 있으니 관련 자료구조를 변경하고나서 trigger를 한다.
                    cancelSignal = signal;
                }
            }

            if (cancelSignal != null)
                cancelSignal.Cancel();

            return removed;
        }

        void CancelChoreFromAssembly(Assembly assem, IEnumerable<Chore> chores)
        {
            // The snapshot lets chore.Cancel change the source collection during the loop.
            var all = chores.ToList();
            for (int i = 0; i < all.Count; ++i)
            {
                var chore = all[i];
                if (!chore.IsFrom(assem)) continue;
                chore.Cancel();
            }
        }

        /// <summary>
        /// Two lists per phase: Current is run by the pass now under way, and Next collects yields
        /// for the following one.
        /// </summary>
        class FrameQueue
        {
            public List<Chore> Current = new List<Chore>();
            public List<Chore> Next = new List<Chore>();

            public int Count
            {
                get { return Current.Count + Next.Count; }
            }

            public bool Remove(Chore chore)
            {
                return Current.Remove(chore) || Next.Remove(chore);
            }

            /// <summary>
            /// Exchanges references only, so each list is reused and nothing is copied.
            /// </summary>
            public void Swap()
            {
                var temp = Current;
                Current = Next;
                Next = temp;
            }

            public void Clear()
            {
                Current.Clear();
                Next.Clear();
            }
        }
    }
}
