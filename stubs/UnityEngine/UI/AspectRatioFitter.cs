// Stands in for the Unity engine: UnityEngine.UI.AspectRatioFitter, keeps its rect at a width/height ratio (the ratio is held; no layout pass runs).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class AspectRatioFitter : UIBehaviour
	{
		public float aspectRatio { get; set; } = 1f;
	}
}
