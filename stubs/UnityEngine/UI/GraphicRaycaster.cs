// Stands in for the Unity engine: UnityEngine.UI.GraphicRaycaster, pointer rays against a canvas's graphics (nothing is drawn, so nothing is hit).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster
	{
		public bool ignoreReversedGraphics { get; set; } = true;
	}
}
