/*
 * Script track for CombatShotPlayable clips, inheriting everything from SchedulerTrack.
 */
namespace ClientMV.Timeline
{
    using UnityEngine.Timeline;

    [TrackClipType(typeof(CombatShotPlayable))]
    [TrackMediaType(TimelineAsset.MediaType.Script)]
    public class CombatShotTrack : SchedulerTrack
    {
    }
}
