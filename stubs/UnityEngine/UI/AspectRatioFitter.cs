// Stands in for the Unity engine: UnityEngine.UI.AspectRatioFitter, the component that keeps its rect at a width/height ratio (only the ratio the callers set is held).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class AspectRatioFitter : UIBehaviour
	{
		public float aspectRatio { get; set; } = 1f;
	}
}
