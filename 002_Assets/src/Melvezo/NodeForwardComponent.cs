using UnityEngine;

namespace Melvezo
{
	// Dispatcher Node System
	// 이 컴포넌트를 등록하면 메시지를 이 컴포넌트 이상의 트랜스폼 계층 중
	// 가장 가까운 Dispatcher 객체에게 전달한다.
	// 기본은 자신의 전 부모를 탐색하지만 ToLocal을 false로 설정하면 GameSystem.Dispatcher를 사용하도록
	// 변경할 수 있다.
	[DisallowMultipleComponent]
	[AddComponentMenu("SUF/UI/NodeForwardComponent")]
	public class NodeForwardComponent : MonoBehaviour
	{
		[SerializeField]
		private bool toLocal = true;

		public bool ToLocal
		{
			get { return this.toLocal; }
			set
			{
				this.toLocal = value;
				// Clearing the flag makes the next GetDispatcher call search the hierarchy again
				// under the new setting.
				this.isCached = false;
			}
		}

		private bool isCached;
		private Dispatcher dispatcher;
		private Transform targetNode;

		public Dispatcher GetDispatcher(bool useCached = true)
		{
			// The result is cached until ToLocal changes or useCached is false, so hierarchy
			// changes after the first call are not seen otherwise.
			if (!this.isCached || !useCached)
			{
				var holder = ToLocal ? this.transform.FindInterfaceComponentUpward<IDispatcherHolder>() : null;
				// Without a holder above, or with ToLocal false, GameSystem.Dispatcher is used and
				// targetNode becomes null.
				this.dispatcher = (holder == null) ? GameSystem.Dispatcher : holder.Dispatcher;
				this.targetNode = (holder == null) ? null : (holder as Component).transform;

				this.isCached = true;
			}

			return this.dispatcher;
		}

		public Transform GetTargetNode(bool useCached = true)
		{
			// dispatcher 쿼리 시 targetNode는 항상 마지막에 갱신된다.
			// 따라서 dispatcher를 쿼리함으로써 targetNode도 갱신할 수 있다.
			this.GetDispatcher(useCached);
			return this.targetNode;
		}

		public void PrintLocalNode()
		{
			this.GetTargetNode(useCached: false);

			if (this.targetNode == null)
				Debug.Log("No local node found.");
			else
				Debug.Log("Local Node: " + this.targetNode.GetFullName());
		}
	}
}
