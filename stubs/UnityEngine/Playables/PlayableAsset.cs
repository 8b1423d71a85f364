// Stands in for the Unity engine: UnityEngine.Playables.PlayableAsset, the base of assets that make playables (timeline clips, timelines).
using System.Collections.Generic;

namespace UnityEngine.Playables
{
	public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
	{
		public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);

		public virtual double duration => double.PositiveInfinity;

		public virtual IEnumerable<PlayableBinding> outputs => PlayableBinding.None;
	}
}
