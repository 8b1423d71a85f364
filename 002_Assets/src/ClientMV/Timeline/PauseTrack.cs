/*
 * Script track for PausePlayable clips, with no members of its own.
 */
namespace ClientMV.Timeline
{
    using UnityEngine.Timeline;

    [TrackClipType(typeof(PausePlayable))]
    [TrackColor(1f, 0.79f, 0f)]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
    public class PauseTrack : TrackAsset
    {
    }
}
