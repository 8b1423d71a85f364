/*
 * Turns Unity's 3D and 2D trigger enter, stay and exit callbacks into messages handed to the base
 * class's Deliver. Each callback fills a shared static message with this object and the other
 * collider, delivers it, then clears both fields. SetReceiver registers a receiver for this
 * assistant type through the base class's generic helper.
 */
using UnityEngine;

namespace Melvezo
{
	// 물리 엔진 콜백 전담 어시스턴트
	[AddComponentMenu("SUF/Assistant/TriggerAssistant")]
	public class TriggerAssistant : UnityAssistantBase
	{
		// 메시지 워크플로우.
		public class MessageBase3D : MessageBase { public GameObject GameObject; public Collider Collider; }
		public class MessageBase2D : MessageBase { public GameObject GameObject; public Collider2D Collider; }
		public class Enter : MessageBase3D { }
		public class Exit : MessageBase3D { }
		public class Stay : MessageBase3D { }
		public class Enter2D : MessageBase2D { }
		public class Exit2D : MessageBase2D { }
		public class Stay2D : MessageBase2D { }

		/// <summary>
		/// Each event kind has one static message that every TriggerAssistant reuses, so its fields
		/// are valid only while Deliver runs; a receiver must copy what it needs rather than keep
		/// the message.
		/// </summary>
		static readonly Enter enterMsg = new Enter();
		static readonly Exit exitMsg = new Exit();
		static readonly Stay stayMsg = new Stay();
		static readonly Enter2D enter2dMsg = new Enter2D();
		static readonly Exit2D exit2dMsg = new Exit2D();
		static readonly Stay2D stay2dMsg = new Stay2D();

		GameObject gameObj;

		protected override void Awake()
		{
			base.Awake();
			// Cached once here, so each callback reads a field instead of the gameObject property.
			gameObj = gameObject;
		}

		#region 트리거 물리처리.

		void OnTriggerEnter(Collider other)
		{
			// 메세지 셋팅
			enterMsg.GameObject = gameObj;
			enterMsg.Collider = other;
			// 메세지 전송.
			Deliver(enterMsg);
			// 메세지 클리어
			enterMsg.Collider = null;
			enterMsg.GameObject = null;
		}

		void OnTriggerStay(Collider other)
		{
			// 메세지 셋팅
			stayMsg.GameObject = gameObj;
			stayMsg.Collider = other;
			// 메세지 전송.
			Deliver(stayMsg);
			// 메세지 클리어
			stayMsg.Collider = null;
			stayMsg.GameObject = null;
		}

		void OnTriggerExit(Collider other)
		{
			// 메세지 셋팅
			exitMsg.GameObject = gameObj;
			exitMsg.Collider = other;
			// 메세지 전송.
			Deliver(exitMsg);
			// 메세지 클리어
			exitMsg.Collider = null;
			exitMsg.GameObject = null;
		}

		void OnTriggerEnter2D(Collider2D other)
		{
			// 메세지 셋팅
			enter2dMsg.GameObject = gameObj;
			enter2dMsg.Collider = other;
			// 메세지 전송.
			Deliver(enter2dMsg);
			// 메세지 클리어
			enter2dMsg.Collider = null;
			enter2dMsg.GameObject = null;
		}

		void OnTriggerStay2D(Collider2D other)
		{
			// 메세지 셋팅
			stay2dMsg.GameObject = gameObj;
			stay2dMsg.Collider = other;
			// 메세지 전송.
			Deliver(stay2dMsg);
			// 메세지 클리어
			stay2dMsg.Collider = null;
			stay2dMsg.GameObject = null;
		}

		void OnTriggerExit2D(Collider2D other)
		{
			// 메세지 셋팅
			exit2dMsg.GameObject = gameObj;
			exit2dMsg.Collider = other;
			// 메세지 전송.
			Deliver(exit2dMsg);
			// 메세지 클리어
			exit2dMsg.Collider = null;
			exit2dMsg.GameObject = null;
		}
		#endregion

		public static bool SetReceiver(GameObject gameObj, object receiver)
		{
			// The GameObject overload passes its transform, so both overloads reach the same
			// Component-based helper.
			return SetReceiver<TriggerAssistant>(gameObj.transform, receiver);
		}
		public static bool SetReceiver(Component compo, object receiver)
		{
			return SetReceiver<TriggerAssistant>(compo, receiver);
		}
	}
} // namespace Melvezo
