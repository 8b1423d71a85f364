/*
 * Hands out the world positions of its children in round-robin order, counting the children once
 * in Awake.
 */
using UnityEngine;

namespace ClientMV.Presentation
{
	[DisallowMultipleComponent]
	internal class PivotBundleController : MonoBehaviour
	{
		public int CurrentIndex { get; private set; }
		public int ChildCount { get; private set; }

		// Unity event functions
		[Melvezo.UnityHandler]
		void Awake()
		{
			CurrentIndex = 0;
			ChildCount = transform.childCount;
		}

		public Vector3 GetNextPosition()
		{
			var nextIndex = GetNextIndex();
			var nextpivotTf = transform.GetChild(nextIndex);
			return nextpivotTf.transform.position;
		}

		int GetNextIndex()
		{
			int ret;
			// Returns the old index modulo ChildCount, so with 3 children successive calls give 0,
			// 1, 2, 0, while CurrentIndex itself keeps growing unwrapped.
			CurrentIndex = (ret = CurrentIndex) + 1;
			return ret % ChildCount;
		}
	}
}
