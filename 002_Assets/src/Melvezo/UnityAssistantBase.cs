/*
 * Base for components that turn Unity UI events into messages tagged with a string filter. The
 * filter is built in Start from a "./" marker when NodeForwarder finds a target node, the prefixes
 * of UIEventPrefix ancestors, and EventName or the object name. Dispatch overloads fill a reusable
 * message with this object and the event data, send it through NodeForwarder, then clear those
 * references. Deliver sends to MessageReceiver when one was set through SetReceiver, and otherwise
 * only when DispatchingAlways is on.
 */
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Melvezo
{
	public partial class UnityAssistantBase : MonoBehaviour
	{
		#region Messages
		/// <summary>
		/// Each message carries the sender GameObject; the subclasses add one EventSystems payload
		/// type each.
		/// </summary>
		public class UIMessageBase      : MessageBase { public GameObject GameObject; }
		public class PointerMessageBase : UIMessageBase { public PointerEventData Data; }
		public class DefaultMessageBase : UIMessageBase { public BaseEventData Data; }
		public class AxisMessageBase    : UIMessageBase { public AxisEventData Data; }
		#endregion


		public void PrintMessageFilter()
		{
			// Sets up NodeForwarder before building, so this works outside the usual Awake and
			// Start order.
			NodeForwarder.Setup(this);
			NodeForwarder.GetTargetNode(false);
			Debug.Log(string.Concat("MessageFilter: ", BuildMessageFilter(), "\nFullPath: ", transform.GetFullName()));
		}



		#region UnityEvents
		protected virtual void	Awake()
		{
			NodeForwarder.Setup(this);
		}

		/// <summary>
		/// Building in Start runs after Awake, so NodeForwarder is already set up when the target
		/// node is looked up.
		/// </summary>
		protected virtual void	Start()
		{
			// Cache message filter.
			MessageFilter = BuildMessageFilter();
		}

		protected virtual void	OnDespawn()
		{
			// Without a receiver, later Deliver calls fall back to DispatchingAlways.
			MessageReceiver = null;
		}

		protected virtual void	OnDestroy()
		{
			MessageReceiver = null;
		}
		#endregion



		#region Utilities
		protected string	BuildMessageFilter()
		{
			// s_sb is one builder shared by all instances; resetting Length reuses its buffer, so
			// a filter must be finished before another is started.
			s_sb.Length = 0;
			Transform searchTo = NodeForwarder.GetTargetNode(true);

			if (searchTo != null)
			{
				s_sb.Append("./");
			}

			if (UseHierarchyPrefix)
			{
				AddHierarchyPrefix(s_sb, transform, searchTo);
			}

			// With UseHierarchyPrefix on, a button named OK under a prefix "Menu" inside a found
			// target gets "./Menu/OK".
			s_sb.Append(EventName.IsNullOrEmpty() ? gameObject.name : EventName);

			return s_sb.ToString();
		}



		// Message Dispatchers
		protected void	Dispatch(UIMessageBase msg)
		{
			if (DebugLog)
			{
				Debug.Log(string.Concat("Message Dispatched: ", msg.GetType().Name, " / ", MessageFilter)); 
			}

			// GameObject is set only for the duration of the call, so the message holds no
			// reference after dispatch returns.
			msg.GameObject = gameObject;
			NodeForwarder.Dispatch(null, msg, MessageFilter);
			msg.GameObject = null;
		}

		protected void	Dispatch(PointerMessageBase msg, PointerEventData data)
		{
			if (DebugLog)
			{
				Debug.Log(string.Concat("Message Dispatched: ", msg.GetType().Name, " / ", MessageFilter)); 
			}

			msg.GameObject	= gameObject;
			msg.Data		= data;
			NodeForwarder.Dispatch(null, msg, MessageFilter);
			msg.Data		= null;
			msg.GameObject	= null;
		}

		protected void	Dispatch(DefaultMessageBase msg, BaseEventData data)
		{
			if (DebugLog)
			{
				Debug.Log(string.Concat("Message Dispatched: ", msg.GetType().Name, " / ", MessageFilter)); 
			}

			msg.GameObject	= gameObject;
			msg.Data		= data;
			NodeForwarder.Dispatch(null, msg, MessageFilter);
			msg.Data		= null;
			msg.GameObject	= null;
		}

		protected void	Dispatch(AxisMessageBase msg, AxisEventData data)
		{
			if (DebugLog)
			{
				Debug.Log(string.Concat("Message Dispatched: ", msg.GetType().Name, " / ", MessageFilter)); 
			}

			msg.GameObject	= gameObject;
			msg.Data		= data;
			NodeForwarder.Dispatch(null, msg, MessageFilter);
			msg.Data		= null;
			msg.GameObject	= null;
		}




		// Message Deliver
		protected bool	Deliver(MessageBase msg)
		{
			if (DebugLog)
			{
				Debug.LogFormat("{0} dispatched: {1} / {2}", GetType().Name, msg.GetType().Name, MessageFilter); 
			}

			if (MessageReceiver != null)
			{
				return NodeForwarder.Dispatch(MessageReceiver, msg, MessageFilter);
			}

			// Without a receiver, the message goes out only when DispatchingAlways is set;
			// otherwise the result is false.
			return (DispatchingAlways && NodeForwarder.Dispatch(null, msg, MessageFilter));
		}

		/// <summary>
		/// Returns false when compo has no T; otherwise any existing receiver is replaced, and
		/// passing null clears it.
		/// </summary>
		protected static bool	SetReceiver<T>(Component compo, object receiver) where T : UnityAssistantBase
		{
			T assistant = compo.GetComponent<T>();

			if (assistant == null)
				return false;

			assistant.MessageReceiver = receiver;
			return true;
		}



		#region HierarchyPrefix

		private void AddHierarchyPrefix(StringBuilder sb, Transform tr, Transform searchTo)
		{
			UIEventPrefix prefix = tr.FindUpward<UIEventPrefix>(searchTo);

			if (prefix != null)
			{
				// Recursing before appending puts outer prefixes first, so the text reads
				// outermost to innermost, such as "Outer/Inner/".
				AddHierarchyPrefix(sb, prefix.transform, searchTo);

				sb.Append(prefix.Prefix);
				sb.Append('/');
			}
		}
		#endregion
		#endregion



		/// <summary>
		/// One builder shared by all instances; BuildMessageFilter resets and reuses it on each
		/// call.
		/// </summary>
		private static StringBuilder	s_sb = new StringBuilder();
	}
}
