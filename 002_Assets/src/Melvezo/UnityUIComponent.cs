using UnityEngine;
using UnityEngine.EventSystems;

namespace Melvezo
{
	// UIBehaviour는 MonoBehaviour를 상속하지만 virtual을 정의해준 함수를 넘어서면서
	// 버전별 변화에 취약해 진다.
	// 이 클래스는 State의 주체는 아니고 joinner로 사용하는 access point이다.
	// 만약 어떤 객체들의 loop을 형성하여 객체들을 진입시킨다면 이 클래스의 수많은 인스턴스는
	// 각 객체들(UnityUIComponent에 의존하는)에 접근하여 필드를 정의/호출 해 줘야할 것이다. 그러므로
	// 이 객체에서 객체 자신을 제외하곤 다른 객체의 내부 구조에 종속적이어서는 안된다.
	public class UnityUIComponent : UIBehaviour
	{
		[System.NonSerialized]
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

		#region UIBehaviour(+MonoBehaviour) virtual
		// virtual인 이벤트 핸들러는 base를 호출해 줘야 개체가 생성된다.
		protected override void Awake()
		{
			this.Initialize();
		}

		protected override void OnEnable()
		{
			this.Initialize();
		}

		protected override void OnDestroy()
		{
			this.Cleanup();
		}

		/// <summary>
		/// Same steps as UnityComponent.Initialize; Awake and OnEnable both call it, and the flag
		/// keeps it to once until OnDestroy.
		/// </summary>
		private void Initialize()
		{
			if (this.isInitialized)
				return;

			// Inject comes before both registrations, and Cleanup undoes them in reverse order.
			GameSystem.Inject(this);

			// Only a DispatcherNodeComponent on this GameObject is used; parents are not searched.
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

			// When GameSystem is already shut down, unregistering is skipped but the flag is still
			// reset so the state stays consistent.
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
		#endregion

	}
}
