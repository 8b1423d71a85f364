/*
 * Runs a background worker thread that owns a dispatcher, a cross-thread message queue and a set
 * of modules, and on each loop pass it works through queued messages, delayed messages, channels,
 * modules and chores. Static helpers find the calling thread's Cord through a named thread-local
 * slot. When the current thread has no Cord, CordExtMethod falls back to GameSystem's shared
 * objects, so the same calls work on and off Cord threads. Other threads reach a Cord only by
 * enqueueing dispatches, requests or replies onto its Queue, either directly or by id through
 * GameSystem.CordPack. Run registers the Cord and starts its thread, and Stop enqueues a StopCall
 * whose handler ends the loop; Main then unregisters the Cord, removes its modules and cleans up.
 * CordManageModule lets other threads add or remove modules by sending messages.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Melvezo.Core;
using UnityEngine;

namespace Melvezo
{
    /// <summary>
    /// Message 루프를 돌면서 메세지와 타이머 이벤트가 발생되면, 관련된 액션을 취하는 일꾼 스레드.
    /// 이 일꾼 스레드는 Message Queue를 가지고 있으며 이 쓰레드가 소유하고 있는 객체들을 사용하기 위한 Command 메세지를 이 Queue를 통해 발신하면 이 Cord 스레드는 연속적으로 Command 메세지를 수행해서 실행합니다.
    /// Message Loop를 사용하는 모든 곳에서는 이 Cord 를 일정 규약을 가지고 사용할 수 있습니다.
    /// </summary>
    public class Cord
    {
        /// <summary>
        /// Marker message whose only handler here sets stopCommanded, so the loop exits right after
        /// the Bridge or delayed-queue step that delivered it.
        /// </summary>
        public class StopCall : MessageBase
        {
        }

        /// <summary>
        /// Taken from Bridge.Queue in the constructor; this is the queue other threads post into.
        /// </summary>
        public MessageBridgeQueue Queue;

        /// <summary>
        /// Used only while Polling is true: milliseconds to sleep after each pass, and any negative
        /// value (the default -1) skips the sleep.
        /// </summary>
        public int SleepInterval = -1;

        public Dispatcher Dispatcher = new Dispatcher();

        public DelayedMessageQueue DelayedMessageQueue = new DelayedMessageQueue();

        public MessageBridge Bridge = new MessageBridge();

        public ChannelMaster ChannelMaster = new ChannelMaster();

        public TypeCatalog TypeCatalog = new TypeCatalog();

        public PartCatalog PartCatalog = new PartCatalog();

        public ModuleManager ModuleManager = new ModuleManager();

        public ChoreScheduler ChoreScheduler = new ChoreScheduler();

        public ChoreInstructionDepot ChoreInstructionDepot = new ChoreInstructionDepot();

        private System.Threading.Thread thread;

        private System.Threading.AutoResetEvent queuedEvent;

        /// <summary>
        /// Written only on the Cord's own thread by the StopCall handler; IsRunning reads it, also
        /// from other threads.
        /// </summary>
        private bool stopCommanded = false;

        private const string DATASLOT_NAME = "Cord";

        /// <summary>
        /// A single named slot is shared by all Cords, but its value is per thread: each Cord
        /// thread stores itself there in AllocateTls.
        /// </summary>
        private static LocalDataStoreSlot slot = System.Threading.Thread.GetNamedDataSlot(DATASLOT_NAME);

        public static Cord Current
        {
            // Null on any thread that is not inside a Cord's Main, including before AllocateTls
            // and after ReleaseTls; the GetCurrent helpers depend on CordExtMethod mapping that
            // null to GameSystem objects.
            get { return System.Threading.Thread.GetData(slot) as Cord; }
        }

        // Thread 자체 정보.
        public int Id
        {
            // Available from construction, because the Thread object is created in the constructor
            // before Run starts it; CordPack keys Cords by this id.
            get { return thread.ManagedThreadId; }
        }

        public string Name { get; private set; }

        public ThreadPriority Priority
        {
            get
            {
                return thread.Priority;
            }
            set
            {
                thread.Priority = value;
            }
        }

        public bool Polling { get; protected set; }

        public bool IsRunning
        {
            get
            {
                // False before Run starts the thread, and false as soon as a StopCall has been
                // handled, even while Main is still cleaning up.
                return thread.IsAlive && (!stopCommanded);
            }
        }

        /// <summary>
        /// Order matters: Bridge is initialized before Queue is read from it, and TypeCatalog
        /// receives the already-initialized Dispatcher; the thread is only created here and started
        /// by Run.
        /// </summary>
        protected Cord()
        {
            Dispatcher.Initialize();
            Bridge.Initialize(this);
            Queue = Bridge.Queue;
            ChannelMaster.Initialize();
            TypeCatalog.Initialize(Dispatcher);
            PartCatalog.Initialize(this);
            ModuleManager.UseProfiler = false;
            ChoreScheduler.Initialize();

            // Polling is on by default; a subclass that turns it off makes the loop block in
            // WaitMessage between passes instead of sleeping.
            Polling = true;
            thread = new System.Threading.Thread(Main);
            thread.Name = DATASLOT_NAME;
            thread.IsBackground = true;
        }

        //
        // 자신에게 걸려있는 Extension 들에 대한 정보를 얻는 정적 함수.
        //
        public static Dispatcher GetCurrentDispatcher()
        {
            // On a Cord thread this returns that Cord's Dispatcher; elsewhere Current is null and
            // GameSystem.Dispatcher is used.
            return Current.GetDispatcher();
        }

        public static DelayedMessageQueue GetCurrentDelayedQueue()
        {
            return Current.GetDelayedQueue();
        }

        public static MessageBridgeQueue GetCurrentQueue()
        {
            return Current.GetQueue();
        }

        public static MessageBridge GetCurrentBridge()
        {
            return Current.GetBridge();
        }

        public static ChannelMaster GetCurrentChannelMaster()
        {
            return Current.GetChannelMaster();
        }

        //
        // Message 처리.
        //
        public static bool Dispatch(MessageBase msg, object filter = null)
        {
            // Runs handlers synchronously on the calling thread. EnqueueDispatch instead defers
            // them until the current context's queue is processed.
            return GetCurrentDispatcher().Dispatch(null, msg, filter);
        }

        public static void DelayedDispatch(float time, MessageBase msg, object filter = null)
        {
            GetCurrentDelayedQueue().EnqueueDispatch(time, null, msg, filter);
        }

        public static void EnqueueDispatch(MessageBase msg, object filter = null)
        {
            GetCurrentQueue().EnqueueDispatch(null, null, msg, filter);
        }

        public static void DispatchTo(Cord cord, MessageBase msg, object filter = null)
        {
            // Cross-thread send: the message lands on the target Cord's queue, and its handlers
            // run later on that Cord's thread.
            cord.GetQueue().EnqueueDispatch(null, null, msg, filter);
        }

        public static void DispatchTo(int cordId, MessageBase msg, object filter = null)
        {
            Cord cord;

            // An unknown id only logs an error and drops the message; nothing is thrown.
            if (GameSystem.CordPack.TryGet(cordId, out cord) == false)
            {
                Debug.LogError("CordPack.QueueTo(): No such Id: " + cordId);
                return;
            }

            DispatchTo(cord, msg, filter);
        }

        public static bool Request<T>(T req, Action<T> replyHandler, object filter = null) where T : RequestBase
        {
            return GetCurrentDispatcher().Request(req, replyHandler, filter);
        }

        public static bool Request(RequestBase req, object replyAs, object filter = null)
        {
            return GetCurrentDispatcher().Request(req, replyAs, filter);
        }

        public static void EnqueueRequest(RequestBase req, object replyAs, object filter = null)
        {
            GetCurrentQueue().EnqueueRequest(null, req, replyAs, filter);
        }

        public static void RequestTo<T>(Cord cord, T req, Action<T> replyHandler, object filter = null) where T : RequestBase
        {
            // The reply handler goes on the caller's dispatcher, so the reply is handled in the
            // caller's context; with a null handler the request is still sent.
            if (replyHandler != null)
            {
                // Handshake 핸들러 등록. (모든 핸들러를 실행한후에 핸들러 해제.)
                GetCurrentDispatcher().RegisterHandler(replyHandler, req, HandlerPriority.Default, DispatchKind.Reply, true);
            }

            // replyAs is null here, so the reply relies on the handler registered above.
            cord.Queue.EnqueueRequest(null, req, null, filter);
        }

        public static void RequestTo<T>(int cordId, T req, Action<T> replyHandler, object filter = null) where T : RequestBase
        {
            Cord cord;

            if (GameSystem.CordPack.TryGet(cordId, out cord) == false)
            {
                Debug.LogError("CordPack.RequestTo(): No such Id: " + cordId);
                return;
            }

            RequestTo(cord, req, replyHandler, filter);
        }

        public static void RequestTo(Cord cord, RequestBase req, object replyAs, object filter = null)
        {
            cord.Queue.EnqueueRequest(null, req, replyAs, filter);
        }

        public static void RequestTo(int cordId, RequestBase req, object replyAs, object filter = null)
        {
            Cord cord;

            if (GameSystem.CordPack.TryGet(cordId, out cord) == false)
            {
                Debug.LogError("CordPack.RequestTo(): No such Id: " + cordId);
                return;
            }

            RequestTo(cord, req, replyAs, filter);
        }

        public static bool Reply(RequestBase req)
        {
            return GetCurrentDispatcher().Reply(req);
        }

        public static void EnqueueReply(RequestBase req)
        {
            GetCurrentQueue().EnqueueReply(null, req);
        }

        public static void ReplyTo(Cord cord, RequestBase req)
        {
            cord.Queue.EnqueueReply(null, req);
        }

        public static void ReplyTo(int cordId, RequestBase req)
        {
            Cord cord;

            if (GameSystem.CordPack.TryGet(cordId, out cord) == false)
            {
                Debug.LogError("CordPack.ReplyTo(): No such Id: " + cordId);
                return;
            }

            ReplyTo(cord, req);
        }

        //
        // 관리.
        //
        public bool Run(string name = null)
        {
            // Thread.Start throws on a thread that has been started before, so each Cord instance
            // can be run only once.
            if (IsRunning)
            {
                Debug.LogError("Cord.Run(): Already Running: " + GetType().FullName + " / " + Id + " / " + Name);
                return false;
            }

            // The name is set before Register because CordPack indexes it; a null or empty name is
            // allowed and just stays out of the name index.
            this.Name = name;

            // Fails when another Cord already uses the same non-empty name, and the thread then
            // stays unstarted.
            if (GameSystem.CordPack.Register(this) == false)
            {
                return false;
            }

            thread.Start();
            return true;
        }

        public bool Stop()
        {
            if (IsRunning == false)
            {
                Debug.LogError("Cord.Stop(): It is already stopping: " + GetType().FullName + " / " + Id + " / " + Name);
                return false;
            }

            // Asynchronous: returns true at once, and the Cord's own thread later handles
            // StopCall, leaves the loop and does the unregistration and cleanup in Main.
            Queue.EnqueueDispatch(null, null, new StopCall());
            return true;
        }

        public bool Abort()
        {
            if (IsRunning == false)
            {
                Debug.LogError("CordPack.Stop(): It is already stopping: " + GetType().FullName + " / " + Id + " / " + Name);
                return false;
            }

            // Unlike Stop, cleanup and unregistration run here on the caller's thread, with
            // abort=true passed on to ModuleManager.Cleanup.
            thread.Abort();
            Cleanup(true);
            GameSystem.CordPack.Unregister(this);
            return true;
        }

        //
        // Object 와 Module 관리.
        // 
        public void RegisterObject(object obj, object overrideFilter = null)
        {
            // Injection into both catalogs happens before the object's handlers are registered;
            // UnregisterObject undoes the steps in reverse order.
            TypeCatalog.Inject(obj);
            PartCatalog.Inject(obj);
            Dispatcher.RegisterMethods(obj, overrideFilter);
        }

        public void UnregisterObject(object obj, object overrideFilter = null)
        {
            Dispatcher.UnregisterMethods(obj, overrideFilter);
            PartCatalog.Uninject(obj);
            TypeCatalog.Uninject(obj);
        }

        public void RegisterModule(IModule module, ModulePriority priority = ModulePriority.Default)
        {
            RegisterModule(module, (int)priority);
        }

        public void RegisterModule(IModule module, int priority)
        {
            // Steps: add to TypeCatalog, inject, hook handlers, then add to ModuleManager with the
            // priority; UnregisterModule reverses them.
            TypeCatalog.Register(module);
            TypeCatalog.Inject(module);
            Dispatcher.RegisterMethods(module);
            ModuleManager.Add(module, priority);
        }

        public bool UnregisterModule(IModule module)
        {
            // A module that ModuleManager does not hold returns false before the dispatcher or
            // catalog is touched, so a second unregister does nothing more.
            if (ModuleManager.Remove(module) == false)
            {
                return false;
            }

            Dispatcher.UnregisterMethods(module);
            TypeCatalog.Uninject(module);
            TypeCatalog.Unregister(module);
            return true;
        }

        public bool UnregisterModule<T>() where T : class, IModule
        {
            // Null, and so false, when no module of type T is registered.
            T module = FindModule<T>();

            if (module == null)
            {
                return false;
            }

            return UnregisterModule(module);
        }

        public TModule FindModule<TModule>() where TModule : class, IModule
        {
            return ModuleManager.Find<TModule>();
        }


        //
        // MonoBehaviour 식의 Virtual Method 들.
        // Thread 스케줄 내부에서 불리는 함수.
        //
        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnCleanup()
        {
        }

        protected virtual void Update()
        {
        }


        //
        // 다른 스레드와 IPC 하는 메세지 핸들러들.
        //
        [Handler]
        private void Handler(StopCall msg)
        {
            // Hooked up by Main's Dispatcher.RegisterMethods(this), which runs after OnInitialize,
            // so a StopCall is only acted on from the first loop pass.
            stopCommanded = true;
        }


        //
        // Loop 구현.
        //
        private void Main()
        {
            // The slot is set first so that modules reading Cord.Current, as CordManageModule
            // does, and OnInitialize all see this Cord.
            AllocateTls();

            InstallSystemModules();

            OnInitialize();

            Dispatcher.RegisterMethods(this);

            while (true)
            {
                // A StopCall sent by Stop or CordPack.Cleanup is handled during this step, so the
                // flag is checked right after it.
                Bridge.Update();

                if (stopCommanded)
                {
                    break;
                }

                // Delayed messages can also carry a StopCall, which is why the flag is checked
                // again.
                DelayedMessageQueue.DispatchAll(Dispatcher);

                if (stopCommanded)
                {
                    break;
                }

                ChannelMaster.Update();
                ModuleManager.Update();
                ChoreScheduler.Service();

                Update();

                // With Polling on, the loop sleeps SleepInterval ms, or not at all when it is
                // negative; with Polling off it blocks in WaitMessage.
                if (Polling)
                {
                    if (SleepInterval >= 0)
                    {
                        System.Threading.Thread.Sleep(SleepInterval);
                    }
                }
                else
                {
                    WaitMessage();
                }
            }

            // The Cord unregisters first, so id lookups stop finding it. Modules, then its own
            // handlers, are removed next, then Cleanup runs, and the slot is cleared last so
            // Current still works inside OnCleanup.
            GameSystem.CordPack.Unregister(this);

            UnregisterAllModules();
            Dispatcher.UnregisterMethods(this);

            Cleanup();

            ReleaseTls();
        }

        private void InstallSystemModules()
        {
            RegisterModule(new CordManageModule());
            RegisterModule(new DPCModule());
        }

        private void WaitMessage()
        {
            if (queuedEvent == null)
            {
                // Created lazily on the first non-polling pass, in the signaled state, so the
                // first wait returns at once; the queue is handed the event.
                queuedEvent = new System.Threading.AutoResetEvent(true);
                Queue.SetQueueEvent(queuedEvent);
            }

            Queue.WaitQueueEvent();
        }

        private void AllocateTls()
        {
            System.Threading.Thread.SetData(slot, this);
        }

        private void ReleaseTls()
        {
            System.Threading.Thread.SetData(slot, null);
        }

        private void ReleaseQueuedEvent()
        {
            if (queuedEvent != null)
            {
                Queue.SetQueueEvent(null);
                queuedEvent.Close();
                queuedEvent = null;
            }
        }

        private void UnregisterAllModules()
        {
            // Each UnregisterModule call goes through ModuleManager.Remove, so the loop walks from
            // the end to keep the remaining indices valid; modules are removed in reverse list
            // order.
            for (int i = ModuleManager.Modules.Count - 1; (0 <= i); --i)
            {
                this.UnregisterModule(ModuleManager.Modules[i].Module);
            }
        }

        private void Cleanup(bool abort = false)
        {
            // The subclass hook runs first, while every component is still alive; the queue event
            // is released last.
            OnCleanup();

            ChoreScheduler.Cleanup();
            ModuleManager.Cleanup(abort);
            PartCatalog.Cleanup();
            TypeCatalog.Cleanup();
            ChannelMaster.Cleanup();
            Bridge.Cleanup();
            DelayedMessageQueue.Clear();
            Dispatcher.Cleanup();

            ReleaseQueuedEvent();
        }
    }

    public static class CordExtMethod
    {
        public static Dispatcher GetDispatcher(this Cord cord)
        {
            // A null Cord means the caller is not on a Cord thread, and it maps to GameSystem's
            // objects; every static Cord helper relies on this.
            return (cord == null) ? GameSystem.Dispatcher : cord.Dispatcher;
        }

        public static DelayedMessageQueue GetDelayedQueue(this Cord cord)
        {
            return (cord == null) ? GameSystem.DelayedMessageQueue : cord.DelayedMessageQueue;
        }

        public static MessageBridgeQueue GetQueue(this Cord cord)
        {
            return (cord == null) ? GameSystem.Queue : cord.Queue;
        }

        public static MessageBridge GetBridge(this Cord cord)
        {
            return (cord == null) ? GameSystem.Bridge : cord.Bridge;
        }

        public static ChoreScheduler GetChoreScheduler(this Cord cord)
        {
            return (cord == null) ? GameSystem.ChoreScheduler : cord.ChoreScheduler;
        }

        public static ChoreInstructionDepot GetChoreInstuctionDepot(this Cord cord)
        {
            return (cord == null) ? GameSystem.ChoreInstructionDepot : cord.ChoreInstructionDepot;
        }

        public static ModuleManager GetModuleManager(this Cord cord)
        {
            return (cord == null) ? GameSystem.ModuleManager : cord.ModuleManager;
        }

        public static ChannelMaster GetChannelMaster(this Cord cord)
        {
            return (cord == null) ? GameSystem.ChannelMaster : cord.ChannelMaster;
        }
    }

    /// <summary>
    /// Installed in every Cord by InstallSystemModules, so any thread can change a Cord's modules
    /// by message, and the change runs on that Cord's own thread.
    /// </summary>
    public class CordManageModule : Module
    {
        public class RegisterModuleCall : MessageBase
        {
            public IModule Module;
            /// <summary>
            /// Priority used when the sender leaves it unset.
            /// </summary>
            public int Priority = 3000;
        }

        public class UnregisterModuleCall : MessageBase
        {
            public IModule Module;
            public Type ModuleType;
        }

        private Cord curCord;

        public override void OnRegistered()
        {
            // Read while the module is being registered inside Main, where the slot already holds
            // the owning Cord.
            curCord = Cord.Current;
        }

        [Handler]
        private void Handler(RegisterModuleCall call)
        {
            curCord.RegisterModule(call.Module, call.Priority);
        }

        [Handler]
        private void Handler(UnregisterModuleCall call)
        {
            // An explicit Module instance takes precedence; otherwise the module is found by
            // ModuleType.
            IModule module = call.Module != null ? call.Module : curCord.ModuleManager.Find(call.ModuleType);
            curCord.UnregisterModule(module);
        }
    }
}
