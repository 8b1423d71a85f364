using UnityEngine;

namespace Melvezo
{
	// 주소가 지정된 클래스는 이것을 사용해서 클레스 프리팹을 식별
	public class PrefabTag : MonoBehaviour
	{
		public string PrefabName;
		public bool UsePool;
		public bool DebugFlag;

		/// <summary>
		/// Logs the full path on destroy, only when DebugFlag is set.
		/// </summary>
		private void OnDestroy()
		{
			if (this.DebugFlag)
				Debug.Log("Pooled prefab destroyed: " + this.transform.GetFullName());
		}
	}
}
