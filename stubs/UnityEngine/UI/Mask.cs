// Stands in for the Unity engine: UnityEngine.UI.Mask, clips its children to its Graphic.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour
	{
		public bool showMaskGraphic { get; set; } = true;

		public Graphic graphic => GetComponent<Graphic>();
	}
}
