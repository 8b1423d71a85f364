// Stands in for the Unity engine: UnityEngine.UI.RectMask2D, clips its children to its rect.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Unlike Unity, this clips nothing.
	/// </summary>
	public class RectMask2D : UIBehaviour
	{
	}
}
