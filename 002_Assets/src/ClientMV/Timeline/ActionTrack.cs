/*
 * Script track whose clips are ActionPlayable assets, with no members of its own.
 */
namespace ClientMV.Timeline
{
    using UnityEngine.Timeline;

    [TrackClipType(typeof(ActionPlayable))]
    [TrackColor(1f, 0.35f, 0.37f)]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
    public class ActionTrack : TrackAsset
    {
    }
}
