/*
 * Routes messages to the methods of a single wrapped object, found in its ClassInfo table keyed by
 * message parameter type. IsHandleable and Dispatch both walk from the message's runtime type up
 * through its base types, stopping before MessageCore, so a handler taking a base message also
 * receives derived ones. Only handlers whose attribute filter equals the given filter match, with
 * null matching null. After Dispose both return false.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Melvezo
{
	/// <summary>
	/// DispatchAgency 에 등록된 한 객체. 그 객체의 [Handler] 로만 메시지를 보냅니다.
	/// </summary>
	public class DispatchAgent : IDispatchAgent
	{
		private DispatcherRegistry.ClassInfo classInfo;

		public DispatchAgent(object raw, IdKey id, string name, DispatcherRegistry.ClassInfo classInfo_)
		{
			Raw = raw;
			Id = id;
			Name = name;
			classInfo = classInfo_;
		}

		public bool IsValid { get { return Raw != null; } }

		public object Raw { get; private set; }

		public string Name { get; private set; }

		public IdKey Id { get; private set; }

		public bool IsHandleable(MessageCore msg, object filter)
		{
			if (!IsValid)
			{
				return false;
			}

			for (System.Type type = msg.GetType(); type != null && type != typeof(MessageCore); type = type.BaseType)
			{
				List<KeyValuePair<MethodInfo, HandlerAttribute>> list;
				if (classInfo.MessageToHandlers.TryGetValue(type, out list) && list.Exists(h => Equals(h.Value.Filter, filter)))
				{
					return true;
				}
			}
			return false;
		}

		/// <returns>처리한 핸들러가 있으면 true</returns>
		public bool Dispatch(MessageBase msg, object filter)
		{
			if (!IsValid)
			{
				return false;
			}

			// Set before any handler runs, so each handler can read the filter used for this
			// delivery.
			msg.Filter = filter;
			bool handled = false;
			for (System.Type type = msg.GetType(); type != null && type != typeof(MessageCore); type = type.BaseType)
			{
				List<KeyValuePair<MethodInfo, HandlerAttribute>> list;
				if (!classInfo.MessageToHandlers.TryGetValue(type, out list))
				{
					continue;
				}

				foreach (var pair in list)
				{
					if (!Equals(pair.Value.Filter, filter))
					{
						continue;
					}

					object result;
					try
					{
						result = pair.Key.Invoke(Raw, new object[] { msg });
					}
					catch (TargetInvocationException e)
					{
						// A throwing handler is logged and skipped; it does not count as handled.
						Debug.LogException(e.InnerException);
						continue;
					}

					var routine = result as IEnumerator;
					if (routine != null)
					{
						Chore.Execute(routine);
					}
					// A bool result counts as itself; null from a void method, or a coroutine,
					// counts as handled.
					handled |= (result is bool) ? (bool)result : true;
				}
			}
			return handled;
		}

		public void Dispose()
		{
			Raw = null;
			classInfo = null;
		}
	}
}
