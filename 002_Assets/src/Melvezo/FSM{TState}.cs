/*
 * Runs a finite state machine over an enum TState, finding its handlers by reflection on a context
 * object and its part fields. Setup parses those handlers into three tables: per-event
 * StateHandler tables, per-state coroutine factories for Updating, and per-state dispatcher
 * handlers that stay registered with the global dispatcher only while their state is current.
 * Events enter through Input or Update and are routed to the current state's handler. Any SwitchTo
 * requested meanwhile is applied afterwards by CheckNextState. A switch routes EndState in the old
 * state, swaps dispatcher registrations, then routes BeginState in the new state; switches
 * requested during it are chained.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using Melvezo;
using Debug = UnityEngine.Debug;

namespace Melvezo
{
	public class FSM<TState>: FSM where TState : struct
	{
		/// <summary>
		/// Pairs a dispatcher method's metadata, which supplies the event type, filter and
		/// description at registration, with the delegate bound to its owner object.
		/// </summary>
		private struct DispatcherHandler
		{
			public ClassInfo.Method Method;
			public Delegate Handler;
		}

		private ClassInfo contextInfo;
		/// <summary>
		/// Static, so one name table per closed TState is shared by all instances and filled only
		/// by the first Setup.
		/// </summary>
		private static Dictionary<string, TState> stringToState;
		private static Dictionary<int, string> stateIntToString;

		private Dictionary<Type, StateHandler> eventToStateHandler = new Dictionary<Type, StateHandler>();
		/// <summary>
		/// Coroutine factories for states that handle Updating as a chore. When a state has one,
		/// its plain Updating handlers are not dispatched.
		/// </summary>
		private Dictionary<int, Func<Updating, IEnumerator>> stateIntToFactory = new Dictionary<int, Func<Updating, IEnumerator>>();
		private Dictionary<int, List<DispatcherHandler>> stateIntToHandlers = new Dictionary<int, List<DispatcherHandler>>();

		private TState nextState;
		private int currentStateInt;
		private int nextStateInt;

		/// <summary>
		/// reservedState differs from nextState only when SwitchTo is called during a switch;
		/// CheckNextState then chains to it.
		/// </summary>
		private TState reservedState;
		private int reservedStateInt;
		
		private object context;
		/// <summary>
		/// routing is true while an event is being dispatched. During that time SwitchTo only
		/// records the target, and the switch happens after the route returns.
		/// </summary>
		private bool routing = false;
		private bool isSwitching = false;
		/// <summary>
		/// True from the start of a switch until BeginState is routed, that is while EndState
		/// handlers run. Cleanup checks it so that it does not route EndState a second time.
		/// </summary>
		private bool isSwtichingInEndState = false;

		/// <summary>
		/// Chore running the current state's Updating coroutine. It is cleared on every switch and
		/// on Cleanup, so each entry into a state starts a fresh one.
		/// </summary>
		private Chore updatingChore;

		public FSM() {}

		
		public bool IsInitialized { get; protected set; }
		public TState PrevState { get; protected set; }
		public TState CurrentState { get; protected set; }
		public override String CurrentStateName => stateIntToString.GetOrDefault(currentStateInt);
		
		
		public void Setup(object contextObj, TState startState)
		{
			if (IsInitialized)
			{
				// Re-setup cleans up without routing EndState.
				Cleanup(false);
			}

			// Parse is skipped when the context object is unchanged, so handler tables are built
			// once per context. Parts are still assembled on every Setup.
			Parse(contextObj);
			Assemble();

			PrevState = startState;
			CurrentState = startState;
			nextState = startState;
			reservedState = startState;

			currentStateInt = BitConvert.Enum32ToInt(startState);
			reservedStateInt = currentStateInt;
			nextStateInt = currentStateInt;

			isSwitching = false;
			
			IsInitialized = true;

			// Dispatcher handlers for the start state are registered before Initializing and
			// BeginState are routed, so they are live when those handlers run. A SwitchTo made in
			// those handlers is not applied here; it waits for the CheckNextState of the next
			// Input or Update.
			Register();

			Route(Initializing.Single);
			
			ResetStateBeginTime();
			Route(BeginState.Single);
		}

		public void Cleanup(bool advanceToEndState = false)
		{
			if (!IsInitialized)
			{
				return;
			}

			if (TraceStateChange)
			{
				Debug.LogFormat("{0}:{1}: {2} => Cleanup!", DebugId, typeof(TState).FullName, CurrentState);
			}

			// EndState is skipped only when Cleanup is called during a switch's EndState phase,
			// where it is already being routed. Otherwise it is routed only if advanceToEndState
			// is set.
			if (isSwitching == false || isSwtichingInEndState == false)
			{
				if (advanceToEndState)
				{
					Route(EndState.Single);
				}
			}

			Unregister();

			Smart.Cleanup(ref updatingChore);

			CleanupParts();

			IsInitialized = false;
		}

		public void Input(object e)
		{
			// The exact-type check sends Updating through the chore-aware Route overload, which
			// the object-typed call would bypass. Subclasses of Updating take the generic path.
			if (e.GetType() == typeof(Updating))
			{
				Route(Updating.Single);
			}
			else
			{
				Route(e);
			}

			// Applies any SwitchTo made by the handlers that just ran.
			CheckNextState();
		}

		public void Input<TEvent>() where TEvent: Singleton<TEvent>, new()
		{
			Input(Singleton<TEvent>.Single);
		}

		public void Update()
		{
			Route(Updating.Single);
			CheckNextState();
		}
		
		public bool SwitchTo(TState nextState_, bool recurrentable = false)
		{
			// A SwitchTo made during a switch only reserves its target. CheckNextState's loop
			// applies it after the current switch finishes.
			if (isSwitching)
			{
				if (recurrentable)
				{
					Debug.LogError($"FSM.SwitchTo(): Can't switch recurrently while switching. Current: {CurrentState} / Next: {nextState} / SwitchTo: {nextState_}");
					return false;
				}

				reservedState = nextState_;
				reservedStateInt = BitConvert.Enum32ToInt(nextState_);
				
				// Reserving the state that is already being entered is rejected. reservedStateInt
				// then equals nextStateInt, so no extra switch is chained.
				if (reservedStateInt == nextStateInt)
				{
					Debug.LogWarning($"FSM.SwitchTo(): Already switching. Current: {CurrentState} / Next: {nextState} / SwitchTo: {nextState_}");

					return false;
				}

				return true;
			}
			else
			{
				nextState = nextState_;
				reservedStateInt = BitConvert.Enum32ToInt(nextState);
				nextStateInt = reservedStateInt;
			}
			
			// Inside a route, the switch is left to the CheckNextState that follows the route, so
			// false here does not mean the request was dropped.
			if (routing)
			{
				return false;
			}
			
			return CheckNextState(recurrentable);
		}

		public override bool SwitchTo(string stateName, bool recurrentable = false)
		{
			// Looks the name up in the static table, so the exact enum member name is required.
			if (stringToState.TryGetValue(stateName, out TState state) == false)
			{
				Debug.LogError("FSM.SwitchTo(): No such state: " + stateName);
				return false;
			}
			
			return SwitchTo(state, recurrentable);
		}
		
		private void Parse(object obj)
		{
			if (context == obj)
			{
				return;
			}
			context = obj;

			eventToStateHandler.Clear();
			stateIntToFactory.Clear();
			stateIntToHandlers.Clear();

			ParseStateType();
			ParseHandlers();
		}
		
		private void Route(object evt)
		{
			routing = true;

			try
			{
				Type eventType = evt.GetType();
				StateHandler handler = eventToStateHandler.GetOrDefault(eventType);
				// Handlers are looked up by the event's exact runtime type and dispatched by the
				// current state's int. An event with no handler is ignored, and exceptions are
				// logged rather than thrown to the caller.
				handler?.Dispatch(currentStateInt, evt);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}

			routing = false;
		}

		private void Route(Updating evt)
		{
			routing = true;
			
			// Example: in a state whose Updating handler is a chore, the first update creates the
			// chore and runs it once through CustomExecute. Later updates call CustomUpdate until
			// a switch or Cleanup clears it.
			if (updatingChore != null)
			{
				updatingChore.CustomUpdate();
			}
			else
			{
				Func<Updating, IEnumerator> factory = stateIntToFactory.GetOrDefault(currentStateInt);
				if (factory != null)
				{
					updatingChore = Chore.Create(factory(Updating.Single));
					updatingChore.CustomExecute();
				}
				else
				{
					try
					{
						StateHandler handler = eventToStateHandler.GetOrDefault(typeof(Updating));
						handler?.Dispatch(currentStateInt, Updating.Single);
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}

			routing = false;
		}
				
		private bool CheckNextState(bool recurrentable = false)
		{
			// With recurrentable set, switching to the current state still routes EndState and
			// BeginState, which restarts the state.
			if (nextStateInt == currentStateInt && recurrentable == false)
			{
				return false;
			}

			DoSwitching();

			int repeated = 0;
			// Follows states reserved during the switch. Example: while switching from A to B, B's
			// BeginState handler calls SwitchTo(C), so reservedStateInt becomes C while
			// nextStateInt is B. The loop then switches from B to C and stops, because both now
			// equal C.
			while (reservedStateInt != nextStateInt)
			{
				// More than 100 chained switches are treated as a cycle and abandoned after
				// logging.
				if (++repeated > 100)
				{
					Debug.LogError($"FSM.CheckNextState(): Infinite switching detected.");
					return true;
				}
			
				nextState = reservedState;
				nextStateInt = reservedStateInt;
			
				DoSwitching();
			}
			return true;
		}
		
		private void DoSwitching()
		{
			if (TraceStateChange)
			{
				Debug.LogFormat("{0}:{1}: {2} => {3}", DebugId, typeof(TState).FullName, CurrentState, nextState);
			}
			// The old state's coroutine is cleaned up before EndState is routed.
			Smart.Cleanup(ref updatingChore);
			
			isSwitching = true;
			isSwtichingInEndState = true;
			Route(EndState.Single);

			// An EndState handler may have called Cleanup, in which case the switch stops here.
			if (IsInitialized == false)
			{
				return;
			}

			// Re-entering the same state keeps its dispatcher registrations instead of
			// unregistering and registering them again.
			bool isSameState = (nextStateInt == currentStateInt);
			if (isSameState == false)
			{
				Unregister();
			}

			PrevState = CurrentState;
			CurrentState = nextState;
			currentStateInt = nextStateInt;
			if (isSameState == false)
			{
				Register();
			}

			ResetStateBeginTime();
			isSwtichingInEndState = false;
			Route(BeginState.Single);

			isSwitching = false;
		}
				
		private void ParseStateType()
		{
			// Filled once per TState; later instances reuse the tables.
			if (stringToState != null)
			{
				return;
			}
			
			stringToState = new Dictionary<string, TState>();
			stateIntToString = new Dictionary<int, string>();
			
			Type enumType = typeof(TState);

			Array values = Enum.GetValues(enumType);
			for (int i = 0; i < values.Length; ++i)
			{
				object value = values.GetValue(i);
				string name = value.ToString();

				if (stringToState.TryAdd(name, (TState)value) == false)
				{
					Debug.LogError("FSM.ParseStateType(): StateType invalid: " + enumType.FullName);
				}

				// (int)value unboxes the enum, which requires an int underlying type.
				if (stateIntToString.TryAdd((int)value, name) == false)
				{
					Debug.LogError("FSM.ParseStateType(): StateType has same ordinal value: " + enumType.FullName);
				}
			}
		}

		private void ParseHandlers()
		{
			contextInfo = GetClassInfo(context.GetType(), typeof(TState));

			ParseFSMEventHandler(contextInfo, context);
			ParseDispatcherHandlers(contextInfo, context);
			
			// Handlers of each part field go into the same tables as the context's own, bound to
			// the part object.
			for (int i = 0; i < contextInfo.Parts.Count; ++i)
			{
				ClassInfo.Part part = contextInfo.Parts[i];
				object partObj = part.Field.GetValue(context);
				if (partObj == null)
				{
					Debug.LogError("FSM.ParseFSMEventHandlers(): FSMPart is NULL: " + part.Field.DumpString());
				}
				else
				{
					ParseFSMEventHandler(part.Class, partObj);
					ParseDispatcherHandlers(part.Class, partObj);
				}
			}
		}

		private void ParseFSMEventHandler(ClassInfo classInfo, object obj)
		{
			for (int i = 0; i < classInfo.Methods.Count; ++i)
			{
				ClassInfo.Method method = classInfo.Methods[i];
				// Dispatcher messages are bound separately by ParseDispatcherHandlers.
				if (method.IsDispatcherMessage)
				{
					continue;
				}

				// With throwOnBindFailure set to false, a signature mismatch yields null instead
				// of an exception.
				Delegate handler = Delegate.CreateDelegate(method.HandlerType, obj, method.Info, false);
				if (handler == null)
				{
					Debug.LogError("FSM.ParseFSMEventHandlers(): CreateDelegate() Failed: " + method.Info.DumpString());
					continue;
				}
				
				List<int> stateInts = method.StateTypeToStateInts.GetOrDefault(typeof(TState));
				// Methods that have no states for this TState are skipped.
				if (stateInts == null)
				{
					continue;
				}

				if (method.IsChoreHandler)
				{
					for (int j = 0; j < stateInts.Count; ++j)
					{
						// Only one chore factory is kept per state; a second one is logged and
						// ignored.
						if (stateIntToFactory.TryAdd(stateInts[j], (Func<Updating, IEnumerator>)handler) == false)
						{
							Debug.LogError("FSM.ParseFSMEventHandlers(): Handler Duplicated: " + method.Info.DumpString());
						}
					}
					continue;
				}
					
				// StateHandlers are created lazily, one per event type, and shared by every method
				// that handles that event.
				StateHandler stateHandler = eventToStateHandler.GetOrDefault(method.EventType) ?? CreateStateHandler(method.EventType);
				for (int j = 0; j < stateInts.Count; ++j)
				{
					if (stateHandler.Add(stateInts[j], handler) == false)
					{
						Debug.LogError("FSM.ParseFSMEventHandlers(): Handler Duplicated: " + method.Info.DumpString());
					}
				}
			}
		}

		private StateHandler CreateStateHandler(Type eventType)
		{
			Func<object> creator = GetStateHandlerCreator(eventType);
			// GetStateHandlerCreator returns an untyped factory; its result is cast and cached in
			// eventToStateHandler.
			StateHandler handler = creator() as StateHandler;
			eventToStateHandler.Add(eventType, handler);
			return handler;
		}

		private void ParseDispatcherHandlers(ClassInfo classInfo, object obj)
		{
			Dictionary<int, List<ClassInfo.Method>> stateIntToDispatcherMethods = classInfo.StateIntToDispatcherMethods.GetOrDefault(typeof(TState));
			if (stateIntToDispatcherMethods == null)
			{
				return;
			}

			foreach (var entry in stateIntToDispatcherMethods)
			{
				// Lists are keyed by state int and appended to, so the context and its parts add
				// handlers to the same per-state list.
				List<DispatcherHandler> handlers = stateIntToHandlers.GetOrDefault(entry.Key);
				if (handlers == null)
				{
					handlers = new List<DispatcherHandler>();
					stateIntToHandlers.Add(entry.Key, handlers);
				}

				for (int i = 0; i < entry.Value.Count; ++i)
				{
					DispatcherHandler dispatcherHandler = new DispatcherHandler();
					dispatcherHandler.Method = entry.Value[i];
					dispatcherHandler.Handler = DispatcherRegistry.CreateHandler(obj, dispatcherHandler.Method.Info);

					handlers.Add(dispatcherHandler);
				}
			}
		}

		private void Assemble()
		{
			for (int i = 0; i < contextInfo.Parts.Count; ++i)
			{
				ClassInfo.Part part = contextInfo.Parts[i];
				FSMPartBase partObj = part.Field.GetValue(context) as FSMPartBase;
				
				// The back-reference is set on every part, but only formal parts also receive the
				// context and are set up here.
				partObj.Fsm = this;

				if (part.Class.IsFormalFSMPart)
				{
					FormalFSMPartBase formalFSMPart = partObj as FormalFSMPartBase;
					formalFSMPart.SetContext(context);
					formalFSMPart.Setup();
				}
			}
		}

		private void CleanupParts()
		{
			for (int i = 0; i < contextInfo.Parts.Count; ++i)
			{
				ClassInfo.Part part = contextInfo.Parts[i];
				FSMPartBase partObj = part.Field.GetValue(context) as FSMPartBase;

				// Every part is cleaned up, whether formal or not.
				partObj.Cleanup();
			}
		}

		/// <summary>
		/// Register and Unregister both act on currentStateInt, so DoSwitching calls Unregister
		/// before changing it and Register after.
		/// </summary>
		private void Register()
		{
			List<DispatcherHandler> handlers = stateIntToHandlers.GetOrDefault(currentStateInt);
			if (handlers == null)
			{
				return;
			}

			for (int i = 0; i < handlers.Count; ++i)
			{
				DispatcherHandler handler = handlers[i];
				ClassInfo.Method method = handler.Method;

				GameSystem.Dispatcher.Register(method.EventType, handler.Handler, method.HandlerAttr.Filter, method.HandlerAttr.Desc);
			}
		}

		private void Unregister()
		{
			List<DispatcherHandler> handlers = stateIntToHandlers.GetOrDefault(currentStateInt);
			if (handlers == null)
			{
				return;
			}

			for (int i = 0; i < handlers.Count; ++i)
			{
				DispatcherHandler handler = handlers[i];
				ClassInfo.Method method = handler.Method;

				GameSystem.Dispatcher.Unregister(method.EventType, handler.Handler, method.HandlerAttr.Filter, method.HandlerAttr.Desc);
			}
		}
	}
}
