// Stands in for the Unity engine: UnityEngine.Rendering.SortingGroup, draws an object's renderers together at one sorting order.
namespace UnityEngine.Rendering
{
	public sealed class SortingGroup : Behaviour
	{
		public int sortingOrder { get; set; }
	}
}
