/*
 * Base for events that chores can wait on. Triggering or cancelling sets the state flags and then
 * tells GameSystem.ChoreScheduler to release every chore waiting on the signal. One subclass fires
 * when another chore finishes, starting it if it isn't running; the other fires when a Unity
 * coroutine ends.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Melvezo
{
    public abstract class ChoreSignal
    {
        protected ChoreSignal()
        {
        }

        public bool IsTriggered { get; private set; }
        public bool IsCanceled { get; private set; }
        public bool SyncRequired { get; protected set; }
        public bool IsSharable { get; protected set; }

        // factory

        public static List<ChoreSignal> Container()
        {
            return new List<ChoreSignal>();
        }

        public static List<ChoreSignalReply<T>> ReplyContainer<T>() where T : RequestBase
        {
            return new List<ChoreSignalReply<T>>();
        }

        // interfaces

        public virtual void Cancel()
        {
            // IsTriggered is also set, so a cancelled signal reads as finished, and its waiters
            // are released through the same scheduler path.
            IsTriggered = true;
            IsCanceled = true;
            GameSystem.ChoreScheduler.Trigger(this);
        }

        // utilities

        protected void Trigger()
        {
            // Once a signal has been cancelled, later triggers are ignored.
            if (IsCanceled) return;

            IsTriggered = true;
            GameSystem.ChoreScheduler.Trigger(this);
        }
    }

    public class ChoreSignalChoreFinished : ChoreSignal
    {
        Chore chore;

        public ChoreSignalChoreFinished(Chore chore_)
        {
            IsSharable = true;

            chore = chore_;

            // An already finished chore triggers at once, and no handler is attached.
            if (chore.IsDone)
            {
                Trigger();
                return;
            }

            if (!chore.IsExecuting)
                chore.Execute();

            chore.OnFinished += Callback;
        }

        public override void Cancel()
        {
            chore.OnFinished -= Callback;
            base.Cancel();
        }

        void Callback(Chore chore_)
        {
            // The handler unsubscribes before triggering, so each signal fires once.
            chore.OnFinished -= Callback;
            Trigger();
        }
    }

    public class ChoreSignalCoroutine : ChoreSignal
    {
        public ChoreSignalCoroutine(Coroutine coroutine)
        {
            IsSharable = true;
            GameSystem.CoroutineProcessor.StartCoroutine(WrapperCoroutine(coroutine));
        }

        System.Collections.IEnumerator WrapperCoroutine(Coroutine coroutine)
        {
            // The wrapper runs on the processor's coroutine and fires once the given coroutine has
            // ended.
            yield return coroutine;
            Trigger();
        }
    }
}
