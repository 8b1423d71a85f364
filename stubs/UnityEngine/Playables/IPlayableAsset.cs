// Stands in for the Unity engine: UnityEngine.Playables.IPlayableAsset, an asset that makes playables.
using System.Collections.Generic;

namespace UnityEngine.Playables
{
	public interface IPlayableAsset
	{
		double duration { get; }

		IEnumerable<PlayableBinding> outputs { get; }

		Playable CreatePlayable(PlayableGraph graph, GameObject owner);
	}
}
