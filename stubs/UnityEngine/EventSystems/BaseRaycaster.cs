// Stands in for the Unity engine: UnityEngine.EventSystems.BaseRaycaster, finds what a pointer is over; nothing is drawn, so nothing is hit.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class BaseRaycaster : UIBehaviour
	{
		/// <summary>
		/// This stub appends nothing; in Unity this method is abstract and each raycaster adds its
		/// hits.
		/// </summary>
		public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
		}
	}
}
