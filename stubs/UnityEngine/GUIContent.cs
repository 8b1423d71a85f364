// Stands in for the Unity engine: UnityEngine.GUIContent, the label of an inspector or GUI field.
namespace UnityEngine
{
	public class GUIContent
	{
		public string text { get; set; } = "";
	}
}
