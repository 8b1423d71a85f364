/*
 * Static factory for the objects a chore yields to say what it is waiting for. Update returns
 * null, FixedUpdate and OnDisplaying return depot instances, and Seconds sets Time on a depot
 * instance. The other methods build signals for messages, request replies, async operations,
 * coroutines, other chores, data hand-offs, groups of signals, delegates, events, HTTP requests
 * and tweens. The Delegate and Event overloads take a function to attach a handler and one to
 * detach it, then run an optional action once the signal exists.
 */
using UnityEngine;
using System;
using System.Linq.Expressions;
using System.Collections;
using System.Collections.Generic;
using BestHTTP;

namespace Melvezo
{
    public class WaitFor
    {
        public enum ResumeType
        {
            Value
        }

        public WaitFor()
        {
        }

        public static WaitForReturn<T> Return<T>(IEnumerator<ChoreReturn<T>> enumerator)
        {
            return new WaitForReturn<T>(enumerator);
        }

        /// <summary>
        /// A null yield is what asks for the next Update step.
        /// </summary>
        public static object Update()
        {
            return null;
        }

        public static object FixedUpdate()
        {
            return ChoreInstructionDepot.WaitForFixedUpdate;
        }

        public static object OnDisplaying()
        {
            return ChoreInstructionDepot.WaitForOnDisplaying;
        }

        public static object Seconds(float time)
        {
            // Time is written onto the object the depot supplies, and that same object is
            // returned.
            var instruction = ChoreInstructionDepot.WaitForSeconds;
            instruction.Time = time;
            return instruction;
        }

        public static object GameSeconds(float time)
        {
            // The object comes from a pool, unlike the depot instances above.
            return WaitForGameSecondPooled.Spawn(time);
        }

        public static object WWW(WWW www)
        {
            return new WaitForWWW(www);
        }

        public static ChoreSignalMessage<T> Message<T>(object filter = null) where T : MessageBase
        {
            var signal = new ChoreSignalMessage<T>();
            // With no priority given, the handler uses HandlerPriority.Default.
            signal.Kind<T>(filter, HandlerPriority.Default);
            return signal;
        }

        public static ChoreSignalMessage<T> Message<T>(object filter, HandlerPriority priority) where T : MessageBase
        {
            var signal = new ChoreSignalMessage<T>();
            signal.Kind<T>(filter, priority);
            return signal;
        }

        /// <summary>
        /// The same as the overload above, but the priority is given as an int.
        /// </summary>
        public static ChoreSignalMessage<T> Message<T>(object filter, int priority) where T : MessageBase
        {
            var signal = new ChoreSignalMessage<T>();
            signal.Kind<T>(filter, priority);
            return signal;
        }

        public static ChoreSignalMessages<T1, T2> Messages<T1, T2>()
            where T1 : MessageBase
            where T2 : MessageBase
        {
            var signal = new ChoreSignalMessages<T1, T2>();
            // Both kinds are registered with a null filter and default priority; the three-type
            // overload below does the same for three kinds.
            signal.Kind<T1>(null, HandlerPriority.Default);
            signal.Kind<T2>(null, HandlerPriority.Default);
            return signal;
        }

        public static ChoreSignalMessages<T1, T2, T3> Messages<T1, T2, T3>()
            where T1 : MessageBase
            where T2 : MessageBase
            where T3 : MessageBase
        {
            var signal = new ChoreSignalMessages<T1, T2, T3>();
            signal.Kind<T1>(null, HandlerPriority.Default);
            signal.Kind<T2>(null, HandlerPriority.Default);
            signal.Kind<T3>(null, HandlerPriority.Default);
            return signal;
        }

        public static ChoreSignalMessages Messages()
        {
            // Returns a signal with no kinds registered, so the caller adds them.
            return new ChoreSignalMessages();
        }

        public static ChoreSignalReply<T> Reply<T>(T req, object filter = null) where T : RequestBase
        {
            return new ChoreSignalReply<T>(req, filter);
        }

        public static WaitForAsyncOperation Async(AsyncOperation operation)
        {
            return new WaitForAsyncOperation(operation);
        }

        public static ChoreSignalCoroutine Coroutine(Coroutine coroutine)
        {            
            // With no coroutine processor this logs an error and returns null, so the caller gets
            // a null signal.
            if (GameSystem.CoroutineProcessor == null)
            {
                Debug.LogError("ChoreSignalCoroutine.ChoreSignalCoroutine(): No Coroutine Processor.");
                return null;
            }
            
            return new ChoreSignalCoroutine(coroutine);
        }

        public static ChoreSignalChoreFinished Chore(Chore chore)
        {
            return new ChoreSignalChoreFinished(chore);
        }

        public static ChoreSignalData<T> FetchInput<T>()
        {
            // Built with no value, while FetchOutput passes its value to the constructor.
            return new ChoreSignalData<T>();
        }

        public static ChoreSignalData<T> FetchOutput<T>(T value)
        {
            return new ChoreSignalData<T>(value);
        }

        public static ChoreSignalData<ResumeType> Resume()
        {
            // A data signal on ResumeType, whose only member is Value, built with no value.
            return new ChoreSignalData<ResumeType>();
        }

        public static WaitForAll<T> All<T>(System.Collections.Generic.List<T> signals) where T : ChoreSignal
        {
            return new WaitForAll<T>(signals);
        }

        public static WaitForAll<ChoreSignal> All(params ChoreSignal[] signals)
        {
            // The params forms wrap the given signals as one WaitForAll<ChoreSignal>; Any below
            // does the same with WaitForAny.
            return new WaitForAll<ChoreSignal>(signals);
        }

        public static WaitForAny<T> Any<T>(System.Collections.Generic.List<T> signals) where T : ChoreSignal
        {
            return new WaitForAny<T>(signals);
        }

        public static WaitForAny<ChoreSignal> Any(params ChoreSignal[] signals)
        {
            return new WaitForAny<ChoreSignal>(signals);
        }

        public static ChoreSignalAsyncCallback AsyncCallback()
        {
            return new ChoreSignalAsyncCallback();
        }

        public static ChoreSignalDelegate Delegate(Expression<Func<Action>> exp, Action run = null)
        {
            // The expression names a delegate member; md reads and writes its current value.
            var md = MemberDesignator.Create(exp);
            // Attaching combines the handler into the current delegate and writes it back;
            // detaching removes it, so other subscribers are kept.
            var signal = new ChoreSignalDelegate((h) => md.Set((Action)System.Delegate.Combine(md.Get(), h)), (h) => md.Set((Action)System.Delegate.Remove(md.Get(), h)));
            // run is called only after the signal has been built, so anything it raises comes
            // after the signal was created.
            if (run != null) run();
            return signal;
        }

        public static ChoreSignalDelegate<T1> Delegate<T1>(Expression<Func<Action<T1>>> exp, Action run = null)
        {
            var md = MemberDesignator.Create(exp);
            // The typed overloads repeat the same combine and remove pattern with Action<T1>,
            // Action<T1, T2> and Action<T1, T2, T3>.
            var signal = new ChoreSignalDelegate<T1>((h) => md.Set((Action<T1>)System.Delegate.Combine(md.Get(), h)), (h) => md.Set((Action<T1>)System.Delegate.Remove(md.Get(), h)));
            if (run != null) run();
            return signal;
        }

        public static ChoreSignalDelegate<T1, T2> Delegate<T1, T2>(Expression<Func<Action<T1, T2>>> exp, Action run = null)
        {
            var md = MemberDesignator.Create(exp);
            var signal = new ChoreSignalDelegate<T1, T2>((h) => md.Set((Action<T1, T2>)System.Delegate.Combine(md.Get(), h)), (h) => md.Set((Action<T1, T2>)System.Delegate.Remove(md.Get(), h)));
            if (run != null) run();
            return signal;
        }

        public static ChoreSignalDelegate<T1, T2, T3> Delegate<T1, T2, T3>(Expression<Func<Action<T1, T2, T3>>> exp, Action run = null)
        {
            var md = MemberDesignator.Create(exp);
            var signal = new ChoreSignalDelegate<T1, T2, T3>((h) => md.Set((Action<T1, T2, T3>)System.Delegate.Combine(md.Get(), h)), (h) => md.Set((Action<T1, T2, T3>)System.Delegate.Remove(md.Get(), h)));
            if (run != null) run();
            return signal;
        }

        public static ChoreSignalDelegate Event(Action<Action> adder, Action<Action> remover, Action run = null)
        {
            // The caller passes the attach and detach actions directly, so no member expression is
            // needed.
            var signal = new ChoreSignalDelegate(adder, remover);
            if (run != null) run();
            return signal;
        }

        public static ChoreSignalDelegate<T1> Event<T1>(Action<Action<T1>> adder, Action<Action<T1>> remover, Action run = null)
        {
            var signal = new ChoreSignalDelegate<T1>(adder, remover);
            if (run != null) run();
            return signal;
        }

        public static ChoreSignalDelegate<T1, T2> Event<T1, T2>(Action<Action<T1, T2>> adder, Action<Action<T1, T2>> remover, Action run = null)
        {
            var signal = new ChoreSignalDelegate<T1, T2>(adder, remover);
            if (run != null) run();
            return signal;
        }

        public static ChoreSignalDelegate<T1, T2, T3> Event<T1, T2, T3>(Action<Action<T1, T2, T3>> adder, Action<Action<T1, T2, T3>> remover, Action run = null)
        {
            var signal = new ChoreSignalDelegate<T1, T2, T3>(adder, remover);
            if (run != null) run();
            return signal;
        }

        public static ChoreSignalHTTP Http(HTTPRequest request)
        {
            return new ChoreSignalHTTP(request);
        }

        public static ChoreSignalTweenCompletion TweenCompletion(DG.Tweening.Tweener tween)
        {
            return new ChoreSignalTweenCompletion(tween);
        }
    }

}
