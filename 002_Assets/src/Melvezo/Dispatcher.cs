using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// 메시지를 [Handler] 메서드로, 요청을 [RequestHandler] 로, 답을 [ReplyHandler] 로 보냅니다.
	/// 종류와 메시지 타입(과 그 부모 타입)별 핸들러 목록을 우선순위 순으로 가집니다.
	/// </summary>
	public class Dispatcher
	{
		private class Handler
		{
			public object Target;
			public MethodInfo Method;
			public object Filter;
			public int Priority;
			public bool Removed;
			// RegisterHandler/Register 로 등록된 델리게이트 (메서드 대신 부릅니다)
			public Delegate Callback;
			public bool Once;
		}

		private const BindingFlags FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<Type, List<KeyValuePair<MethodInfo, HandlerAttribute>>> methodCache = new Dictionary<Type, List<KeyValuePair<MethodInfo, HandlerAttribute>>>();

		private readonly Dictionary<KeyValuePair<DispatchKind, Type>, List<Handler>> handlers = new Dictionary<KeyValuePair<DispatchKind, Type>, List<Handler>>();

		public void Initialize()
		{
		}

		public void Cleanup()
		{
			handlers.Clear();
		}

		/// <summary>
		/// obj 의 [Handler] 메서드를 모두 등록합니다. overrideFilter 가 있으면 속성의 filter 대신 씁니다.
		/// </summary>
		public void RegisterMethods(object obj, object overrideFilter = null)
		{
			foreach (var pair in GetHandlerMethods(obj.GetType()))
			{
				var handler = new Handler();
				handler.Target = obj;
				handler.Method = pair.Key;
				handler.Filter = overrideFilter ?? pair.Value.Filter;
				handler.Priority = pair.Value.Priority;

				var key = new KeyValuePair<DispatchKind, Type>(pair.Value.Kind, pair.Key.GetParameters()[0].ParameterType);
				var list = handlers.GetOrNew(key);
				int index = list.FindLastIndex(h => h.Priority <= handler.Priority);
				list.Insert(index + 1, handler);
			}
		}

		/// <summary>
		/// obj 의 [Handler] 메서드 가운데 Local 이 local 과 같은 것만 등록합니다 (Local 핸들러는 노드 디스패처에, 나머지는 전역 디스패처에).
		/// </summary>
		public void RegisterMethods(object obj, object overrideFilter, bool local)
		{
			foreach (var pair in GetHandlerMethods(obj.GetType()))
			{
				if (pair.Value.Local != local)
					continue;

				var handler = new Handler();
				handler.Target = obj;
				handler.Method = pair.Key;
				handler.Filter = overrideFilter ?? pair.Value.Filter;
				handler.Priority = pair.Value.Priority;

				var key = new KeyValuePair<DispatchKind, Type>(pair.Value.Kind, pair.Key.GetParameters()[0].ParameterType);
				var list = handlers.GetOrNew(key);
				int index = list.FindLastIndex(h => h.Priority <= handler.Priority);
				list.Insert(index + 1, handler);
			}
		}

		/// <summary>
		/// RegisterMethods(obj, overrideFilter, local) 로 등록한 obj 의 핸들러를 이 디스패처에서 뺍니다.
		/// </summary>
		public void UnregisterMethods(object obj, object overrideFilter, bool local)
		{
			UnregisterMethods(obj, overrideFilter);
		}

		public void UnregisterMethods(object obj, object overrideFilter = null)
		{
			foreach (var list in handlers.Values)
			{
				for (int i = list.Count - 1; i >= 0; --i)
				{
					if (ReferenceEquals(list[i].Target, obj))
					{
						list[i].Removed = true;
						list.RemoveAt(i);
					}
				}
			}
		}

		/// <summary>
		/// 메시지 타입과 filter 가 맞는 [Handler] 를 우선순위 순으로 부릅니다. receiver 가 있으면 그 객체의 핸들러만.
		/// bool 을 돌려주는 핸들러는 false 로 처리하지 않았음을, IEnumerator 를 돌려주는 핸들러는 코루틴으로 실행됩니다.
		/// </summary>
		/// <returns>처리한 핸들러가 있으면 true</returns>
		public bool Dispatch(object receiver, MessageBase msg, object filter)
		{
			return Call(DispatchKind.Dispatch, receiver, msg, filter);
		}

		/// <summary> 받는 객체를 가리지 않고 디스패치합니다 </summary>
		public bool Dispatch(MessageBase msg, object filter = null)
		{
			return Dispatch(null, msg, filter);
		}

		/// <summary>
		/// 요청을 [RequestHandler] 로 보냅니다. 답은 replyAs 의 [ReplyHandler] 로 갑니다.
		/// </summary>
		public bool Request(RequestBase req, object replyAs, object filter)
		{
			req.ReplyAs = replyAs;
			return Call(DispatchKind.Request, null, req, filter);
		}

		/// <summary>
		/// 답을 요청한 객체의 [ReplyHandler] 로, 요청한 객체가 없으면 req.Filter 로 등록된 [ReplyHandler] 로 보냅니다.
		/// </summary>
		public bool Reply(RequestBase req)
		{
			if (req.ReplyAs != null)
			{
				return Call(DispatchKind.Reply, req.ReplyAs, req, null);
			}
			return Call(DispatchKind.Reply, null, req, req.Filter);
		}

		private bool Call(DispatchKind kind, object receiver, MessageBase msg, object filter)
		{
			bool handled = false;
			for (Type type = msg.GetType(); type != null && type != typeof(MessageCore); type = type.BaseType)
			{
				List<Handler> list;
				if (!handlers.TryGetValue(new KeyValuePair<DispatchKind, Type>(kind, type), out list) || list.Count == 0)
				{
					continue;
				}

				foreach (Handler handler in list.ToArray())
				{
					if (handler.Removed || !Equals(handler.Filter, filter) || (receiver != null && !ReferenceEquals(receiver, handler.Target)))
					{
						continue;
					}

					bool result = Invoke(handler, msg);
					// bool 을 돌려주는 핸들러가 true 면 메시지를 처리한 것이니 뒤의 핸들러에는 보내지 않습니다
					if (result && (handler.Method ?? handler.Callback.Method).ReturnType == typeof(bool))
					{
						return true;
					}
					handled |= result;
				}
			}
			return handled;
		}

		private bool Invoke(Handler handler, MessageBase msg)
		{
			if (handler.Once)
			{
				RemoveHandler(handler);
			}

			object result;
			try
			{
				result = handler.Callback != null ? handler.Callback.DynamicInvoke(msg) : handler.Method.Invoke(handler.Target, new object[] { msg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return false;
			}

			if (result is bool)
			{
				return (bool)result;
			}

			var routine = result as IEnumerator;
			if (routine != null)
			{
				Chore.Execute(routine);
			}
			return true;
		}

		private static List<KeyValuePair<MethodInfo, HandlerAttribute>> GetHandlerMethods(Type type)
		{
			List<KeyValuePair<MethodInfo, HandlerAttribute>> methods;
			if (methodCache.TryGetValue(type, out methods))
			{
				return methods;
			}

			methods = new List<KeyValuePair<MethodInfo, HandlerAttribute>>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(FLAGS))
				{
					var attr = method.GetAttribute<HandlerAttribute>(false);
					if (attr == null)
					{
						continue;
					}

					// [FSM, Handler] 메서드는 FSM 이 그 상태에 있는 동안만 등록합니다
					if (method.IsDefined(typeof(FSMAttribute), false))
					{
						continue;
					}

					ParameterInfo[] parameters = method.GetParameters();
					Type takes = attr.Kind == DispatchKind.Dispatch ? typeof(MessageBase) : typeof(RequestBase);
					if (parameters.Length != 1 || !takes.IsAssignableFrom(parameters[0].ParameterType))
					{
						Debug.LogError("Dispatcher.RegisterMethods(): A handler takes one message: " + method.DumpString());
						continue;
					}

					// 재정의된 가상 메서드는 한 번만
					if (method.IsVirtual && methods.Exists(m => m.Key.GetBaseDefinition() == method.GetBaseDefinition()))
					{
						continue;
					}

					methods.Add(new KeyValuePair<MethodInfo, HandlerAttribute>(method, attr));
				}
			}
			methodCache.Add(type, methods);
			return methods;
		}

		/// <summary>
		/// 델리게이트를 type 메시지의 핸들러로 등록합니다 (desc 의 종류, 우선순위로). [Handler] 메서드와 같은 순서 규칙을 따릅니다.
		/// </summary>
		public void Register(Type type, Delegate handler, object filter, HandlerDesc desc)
		{
			var entry = new Handler();
			entry.Target = handler.Target;
			entry.Method = handler.Method;
			entry.Callback = handler;
			entry.Filter = filter;
			entry.Priority = (int)desc.Priority;
			entry.Once = desc.Once;

			var list = handlers.GetOrNew(new KeyValuePair<DispatchKind, Type>(desc.Kind, type));
			int index = list.FindLastIndex(h => h.Priority <= entry.Priority);
			list.Insert(index + 1, entry);
		}

		public void Register(Type type, Delegate handler, object filter, HandlerPriority priority = HandlerPriority.Default, ChoreScheme scheme = ChoreScheme.Default, DispatchKind kind = DispatchKind.Dispatch)
		{
			Register(type, handler, filter, new HandlerDesc(priority, scheme, kind));
		}

		/// <summary>
		/// Register 로 등록한 델리게이트를 (같은 종류, filter 로) 해제합니다.
		/// </summary>
		public void Unregister(Type type, Delegate handler, object filter, HandlerDesc desc)
		{
			List<Handler> list;
			if (!handlers.TryGetValue(new KeyValuePair<DispatchKind, Type>(desc.Kind, type), out list))
			{
				return;
			}

			Handler found = list.Find(h => h.Callback != null && h.Callback.Equals(handler) && Equals(h.Filter, filter));
			if (found != null)
			{
				found.Removed = true;
				list.Remove(found);
			}
		}

		public void Unregister(Type type, Delegate handler, object filter, HandlerPriority priority = HandlerPriority.Default, ChoreScheme scheme = ChoreScheme.Default, DispatchKind kind = DispatchKind.Dispatch)
		{
			Unregister(type, handler, filter, new HandlerDesc(priority, scheme, kind));
		}

		/// <summary>
		/// T 메시지의 핸들러로 델리게이트를 등록합니다. once 면 한 번 불린 뒤 해제됩니다.
		/// </summary>
		public void RegisterHandler<T>(Action<T> handler, object filter = null, HandlerPriority priority = HandlerPriority.Default, DispatchKind kind = DispatchKind.Dispatch, bool once = false) where T : MessageCore
		{
			Register(typeof(T), handler, filter, new HandlerDesc(priority, ChoreScheme.Default, kind, once));
		}

		public void UnregisterHandler<T>(Action<T> handler, object filter = null, DispatchKind kind = DispatchKind.Dispatch) where T : MessageCore
		{
			Unregister(typeof(T), handler, filter, new HandlerDesc(HandlerPriority.Default, ChoreScheme.Default, kind));
		}

		/// <summary>
		/// 메시지 타입을 가리지 않고 MessageCore 로 받는 핸들러 (채널, 링크가 프로토콜의 타입마다 등록합니다).
		/// </summary>
		public void Register(Type type, Action<MessageCore> handler, object filter, HandlerPriority priority = HandlerPriority.Default, ChoreScheme scheme = ChoreScheme.Default, DispatchKind kind = DispatchKind.Dispatch)
		{
			Register(type, (Delegate)handler, filter, new HandlerDesc(priority, scheme, kind));
		}

		public void Unregister(Type type, Action<MessageCore> handler, object filter, HandlerPriority priority = HandlerPriority.Default, ChoreScheme scheme = ChoreScheme.Default, DispatchKind kind = DispatchKind.Dispatch)
		{
			Unregister(type, (Delegate)handler, filter, new HandlerDesc(priority, scheme, kind));
		}

		private void RemoveHandler(Handler handler)
		{
			handler.Removed = true;
			foreach (var list in handlers.Values)
			{
				list.Remove(handler);
			}
		}
	}
}
