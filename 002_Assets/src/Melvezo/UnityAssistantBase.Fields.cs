using UnityEngine;

namespace Melvezo
{
	// UnityAssistantBase 의 설정과 상태: 메시지를 보낼 노드, 메시지 filter(EventName 또는 오브젝트 이름), 받을 객체.
	public partial class UnityAssistantBase
	{
		public bool DebugLog;

		// filter 앞에 위쪽 UIEventPrefix 들의 Prefix 를 붙입니다.
		public bool UseHierarchyPrefix;

		// 비어 있으면 오브젝트 이름이 filter 입니다.
		public string EventName;

		// 받을 객체가 없을 때도 노드로 디스패치합니다.
		public bool DispatchingAlways;

		protected NodeForwarder NodeForwarder = new NodeForwarder();
		/// <summary>
		/// Built once in Start, so later changes to EventName, UseHierarchyPrefix or the hierarchy
		/// are not picked up.
		/// </summary>
		protected string MessageFilter;
		public object MessageReceiver;
	}
}
