using System.Collections.Generic;
using UnityEngine;

namespace Melvezo
{
	// LoadedEntity 의 설정 (인스펙터에서 켭니다): 불러온 뒤 할 일들과 그 대상.
	public partial class LoadedEntity
	{
		public bool DebugLog;

		/// <summary>
		/// DisableChildren runs before Activate in Awake, so a child listed in ActivateTargets ends
		/// up active.
		/// </summary>
		public bool DisableChildren;

		public bool Activate;
		public List<GameObject> ActivateTargets = new List<GameObject>();

		// Attach: 이 오브젝트를 TargetParentPath 의 자식으로, HandOverChildren: 이 오브젝트의 자식들을 그 밑으로 옮깁니다.
		public bool Attach;
		public bool HandOverChildren;
		public string TargetParentPath;

		// Loaded 메시지를 EventName(없으면 오브젝트 이름)을 filter 로 보냅니다.
		public bool LoadedEvent;
		public string EventName;

		// Start 에서 스스로를 지웁니다.
		public bool Suicide;
	}
}
