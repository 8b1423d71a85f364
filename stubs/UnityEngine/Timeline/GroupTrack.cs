// Stands in for the Unity engine: UnityEngine.Timeline.GroupTrack, a track that only holds other tracks.
namespace UnityEngine.Timeline
{
	public class GroupTrack : TrackAsset
	{
		public override System.Collections.Generic.IEnumerable<Playables.PlayableBinding> outputs => Playables.PlayableBinding.None;
	}
}
