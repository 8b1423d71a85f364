/*
 * Builds reflection data, cached per type in static dictionaries, about classes whose methods
 * carry [FSM], and maps each such method to the values of a given state enum. GetClassInfo parses
 * a class once with ParseClass, which walks the class and its base types to collect one-parameter
 * [FSM] methods and [FSMPart] fields, and parses each part's field type in turn. GetClassInfo then
 * runs ParseStates once for each pair of class and state enum, and repeats this for every part. It
 * also caches one factory per event type for StateHandler instances, and StateBeginTime changes
 * only through ResetStateBeginTime, which stores Time.time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// 상태 타입과 무관한 FSM 의 부분: 문맥 클래스의 [FSM] 메서드와 [FSMPart] 필드 정보(ClassInfo),
	/// 이벤트 타입별 StateHandler 생성, 상태 시작 시각, 이름으로 상태 전환.
	/// [FSM] 은 State 가 없으면 메서드 이름을 상태 이름으로, ForAllState 면 모든 상태로 씁니다.
	/// [FSM, Handler] 이고 메시지를 받는 메서드는 그 상태에 있는 동안만 Dispatcher 에 등록됩니다.
	/// </summary>
	public abstract class FSM
	{
		public class ClassInfo
		{
			public class Method
			{
				public MethodInfo Info;
				public FSMAttribute[] FSMAttrs;
				public HandlerAttribute HandlerAttr;
				public Type EventType;
				public Type HandlerType;
				public bool IsDispatcherMessage;
				public bool IsChoreHandler;
				/// <summary>
				/// Filled by ParseStates and keyed by state enum, so one method can serve several
				/// enums. A missing key means the method belongs to no state of that enum.
				/// </summary>
				public Dictionary<Type, List<int>> StateTypeToStateInts = new Dictionary<Type, List<int>>();
			}

			public class Part
			{
				public FieldInfo Field;
				public ClassInfo Class;
			}

			public Type Type;
			public bool IsFormalFSMPart;
			public List<Method> Methods = new List<Method>();
			public List<Part> Parts = new List<Part>();
			/// <summary>
			/// Holds an entry for a state enum only when at least one dispatcher-message method
			/// maps to a state of it.
			/// </summary>
			public Dictionary<Type, Dictionary<int, List<Method>>> StateIntToDispatcherMethods = new Dictionary<Type, Dictionary<int, List<Method>>>();
		}

		/// <summary>
		/// DeclaredOnly, together with the base-type walk in ParseClass, means each inherited
		/// member is read once, at the class that declares it.
		/// </summary>
		private const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<Type, ClassInfo> classInfos = new Dictionary<Type, ClassInfo>();
		/// <summary>
		/// Records which state enums have already been applied to each class, so ParseStates runs
		/// only once for each pair.
		/// </summary>
		private static readonly Dictionary<Type, HashSet<Type>> parsedStateTypes = new Dictionary<Type, HashSet<Type>>();
		private static readonly Dictionary<Type, Func<object>> stateHandlerCreators = new Dictionary<Type, Func<object>>();

		public bool TraceStateChange { get; set; }
		public string DebugId { get; set; }
		public float StateBeginTime { get; private set; }

		public abstract string CurrentStateName { get; }

		public abstract bool SwitchTo(string stateName, bool recurrentable = false);

		protected void ResetStateBeginTime()
		{
			StateBeginTime = Time.time;
		}

		/// <summary>
		/// type 의 [FSM] 메서드와 [FSMPart] 필드를 읽고, 각 메서드가 stateType 의 어느 상태에 속하는지 정합니다.
		/// </summary>
		protected static ClassInfo GetClassInfo(Type type, Type stateType)
		{
			ClassInfo info;
			if (!classInfos.TryGetValue(type, out info))
			{
				info = ParseClass(type);
				classInfos.Add(type, info);
			}

			// States are parsed apart from the class itself because one class can be used with
			// several state enums.
			HashSet<Type> parsed = parsedStateTypes.GetOrNew(type);
			if (parsed.Add(stateType))
			{
				ParseStates(info, stateType);
			}

			// ParseClass has already cached the part types, so this call only parses the same
			// enum's states for each part and for its nested parts.
			for (int i = 0; i < info.Parts.Count; ++i)
			{
				GetClassInfo(info.Parts[i].Class.Type, stateType);
			}
			return info;
		}

		/// <summary>
		/// eventType 의 이벤트를 상태별로 나눠 부르는 StateHandler 를 만드는 함수.
		/// </summary>
		protected static Func<object> GetStateHandlerCreator(Type eventType)
		{
			Func<object> creator;
			if (!stateHandlerCreators.TryGetValue(eventType, out creator))
			{
				Type handlerType = typeof(StateHandler<>).MakeGenericType(eventType);
				// The lambda captures handlerType, and each call creates a new handler instance.
				creator = () => Activator.CreateInstance(handlerType);
				stateHandlerCreators.Add(eventType, creator);
			}
			return creator;
		}

		private static ClassInfo ParseClass(Type type)
		{
			ClassInfo info = new ClassInfo();
			info.Type = type;
			info.IsFormalFSMPart = typeof(FormalFSMPartBase).IsAssignableFrom(type);

			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo methodInfo in t.GetMethods(FLAGS))
				{
					FSMAttribute[] attrs = (FSMAttribute[])methodInfo.GetCustomAttributes(typeof(FSMAttribute), false);
					if (attrs.Length == 0)
					{
						continue;
					}

					ParameterInfo[] parameters = methodInfo.GetParameters();
					// A method with zero or two parameters is logged and left out of Methods.
					if (parameters.Length != 1)
					{
						Debug.LogError("FSM.ParseClass(): A state method takes one event: " + methodInfo.DumpString());
						continue;
					}

					ClassInfo.Method method = new ClassInfo.Method();
					method.Info = methodInfo;
					method.FSMAttrs = attrs;
					method.EventType = parameters[0].ParameterType;
					method.HandlerAttr = methodInfo.GetAttribute<HandlerAttribute>(false);
					// Message methods marked [Handler] get no HandlerType here and are neither
					// Action nor chore methods.
					method.IsDispatcherMessage = method.HandlerAttr != null && typeof(MessageBase).IsAssignableFrom(method.EventType);
					// A method that takes Updating and returns IEnumerator fits Func<Updating,
					// IEnumerator>, so it skips the void-return check below.
					method.IsChoreHandler = method.EventType == typeof(Updating) && methodInfo.ReturnType == typeof(IEnumerator);

					if (method.IsChoreHandler)
					{
						method.HandlerType = typeof(Func<Updating, IEnumerator>);
					}
					else if (!method.IsDispatcherMessage)
					{
						// Every other method must return void so that it can be bound as
						// Action<EventType>.
						if (methodInfo.ReturnType != typeof(void))
						{
							Debug.LogError("FSM.ParseClass(): A state method returns nothing: " + methodInfo.DumpString());
							continue;
						}
						method.HandlerType = typeof(Action<>).MakeGenericType(method.EventType);
					}

					info.Methods.Add(method);
				}

				foreach (FieldInfo field in t.GetFields(FLAGS))
				{
					if (field.GetAttribute<FSMPartAttribute>(false) == null)
					{
						continue;
					}

					ClassInfo.Part part = new ClassInfo.Part();
					part.Field = field;
					part.Class = classInfos.GetOrDefault(field.FieldType);
					if (part.Class == null)
					{
						part.Class = ParseClass(field.FieldType);
						classInfos.Add(field.FieldType, part.Class);
					}
					info.Parts.Add(part);
				}
			}
			return info;
		}

		private static void ParseStates(ClassInfo info, Type stateType)
		{
			Dictionary<int, List<ClassInfo.Method>> stateIntToDispatcherMethods = null;

			for (int i = 0; i < info.Methods.Count; ++i)
			{
				ClassInfo.Method method = info.Methods[i];

				List<int> stateInts = new List<int>();
				foreach (FSMAttribute attr in method.FSMAttrs)
				{
					if (attr.ForAllState)
					{
						// For an enum with the values Idle=0 and Run=1, this adds [0, 1]. A second
						// attribute on the same method can add the same values again.
						foreach (object value in Enum.GetValues(stateType))
						{
							stateInts.Add(Convert.ToInt32(value));
						}
					}
					else if (attr.State != null)
					{
						// A State value that belongs to another enum adds nothing for this
						// stateType.
						if (attr.State.GetType() == stateType)
						{
							stateInts.Add(Convert.ToInt32(attr.State));
						}
					}
					else if (Enum.IsDefined(stateType, method.Info.Name))
					{
						stateInts.Add(Convert.ToInt32(Enum.Parse(stateType, method.Info.Name)));
					}
				}

				// A method with no state in this enum gets no StateTypeToStateInts entry.
				if (stateInts.Count == 0)
				{
					continue;
				}
				method.StateTypeToStateInts[stateType] = stateInts;

				if (method.IsDispatcherMessage)
				{
					// The index is made only on the first dispatcher-message method, so enums
					// without one leave no entry.
					if (stateIntToDispatcherMethods == null)
					{
						stateIntToDispatcherMethods = new Dictionary<int, List<ClassInfo.Method>>();
						info.StateIntToDispatcherMethods[stateType] = stateIntToDispatcherMethods;
					}

					for (int j = 0; j < stateInts.Count; ++j)
					{
						stateIntToDispatcherMethods.GetOrNew(stateInts[j]).Add(method);
					}
				}
			}
		}
	}
}
