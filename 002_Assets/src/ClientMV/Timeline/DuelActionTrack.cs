/*
 * Script track holding RecruitActionPlayable clips, with no members of its own.
 */
namespace ClientMV.Timeline
{
    using UnityEngine.Timeline;

    [TrackClipType(typeof(RecruitActionPlayable))]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
    public class DuelActionTrack : TrackAsset
    {
    }
}
