using System;
using UnityEngine;

namespace Melvezo
{
	// 서브 클래스의 Awake() 호출로 반드시 GameiSystem 진입시점을 초기화 해 주어야 한다.
	// OnEnable, OnDestroy 를 이용하는 객체는 vritual로 정의하고 base 함수를 호출해 주세요.
	public class UnityComponent : MonoBehaviour
	{
		[NonSerialized]
		private bool isInitialized;

		private Dispatcher nodeDispatcher;
		private NodeForwarder nodeForwarder = new NodeForwarder();

		public bool Dispatch(MessageBase msg, object filter)
		{
			return this.nodeForwarder.Dispatch(receiver: null, msg: msg, filter: filter);
		}

		public bool DispatchTo(object receiver, MessageBase msg, object filter)
		{
			return this.nodeForwarder.Dispatch(receiver: receiver, msg: msg, filter: filter);
		}

		// Unity GUI 등의 경우 부모 객체의 DispatcherNodeComponent로 dispatch를 해줄 필요가 없는 경우가 있다.
		// 그럴 때 자신 것으로만 dispatch를 해준다.
		public bool InnerDispatch(MessageBase msg, object filter)
		{
			if (this.nodeDispatcher == null)
			{
				Debug.LogWarning("UnityComponent.InnerDispatch(): No DispatcherNodeComponent exists: " + this.transform.GetFullName());
				return false;
			}

			return this.nodeDispatcher.Dispatch(receiver: null, msg: msg, filter: filter);
		}

		protected virtual void Awake()
		{
			this.Initialize();
		}

		protected virtual void OnEnable()
		{
			this.Initialize();
		}

		protected virtual void OnDestroy()
		{
			this.Cleanup();
		}

		private void Initialize()
		{
			// Awake and OnEnable both call this; the flag keeps registration to once, and
			// re-enabling does not repeat it because only OnDestroy resets it.
			if (this.isInitialized)
				return;

			// Inject comes before both registrations, and Cleanup undoes them in reverse order.
			GameSystem.Inject(this);

			// Only a DispatcherNodeComponent on this same GameObject is used; otherwise
			// nodeDispatcher stays null and InnerDispatch returns false.
			var dispatchNode = GetComponent<DispatcherNodeComponent>();
			if (dispatchNode != null)
			{
				this.nodeDispatcher = dispatchNode.Dispatcher;
			}

			if (this.nodeDispatcher != null)
			{
				this.nodeDispatcher.RegisterMethods(this, null, true);
			}

			GameSystem.Dispatcher.RegisterMethods(this, null, false);

			this.nodeForwarder.Setup(this);

			this.isInitialized = true;
		}

		private void Cleanup()
		{
			if (!this.isInitialized)
				return;

			// If GameSystem is already shut down, unregistering is skipped but the flag is still
			// reset.
			if (GameSystem.IsInitialized)
			{
				GameSystem.Dispatcher.UnregisterMethods(this, null, false);

				if (this.nodeDispatcher != null)
				{
					this.nodeDispatcher.UnregisterMethods(this, null, true);
				}

				GameSystem.Uninject(this);
			}

			this.isInitialized = false;
		}
	}
}
