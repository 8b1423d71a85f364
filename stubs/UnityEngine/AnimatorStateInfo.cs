// Stands in for the Unity engine: UnityEngine.AnimatorStateInfo, the state an Animator layer is in.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string Name;

		public bool IsName(string name) => Name == name;
	}
}
