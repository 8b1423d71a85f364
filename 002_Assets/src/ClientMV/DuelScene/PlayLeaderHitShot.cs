/*
 * Shows a leader hit for the given player and holds the timeline for the configured leader hit
 * duration.
 */
using ClientMV.Presentation;
using EvtaRel;
using static ClientMV.Data.DB;

namespace ClientMV.DuelScene
{
    public class PlayLeaderHitShot : PresentationShotBase
    {
        public PlayLeaderHitShot(PlayerNo playerNo)
        {
            var time = PresentationDataRepository.Data.Leader.LeaderHitDuration;

            messages.Add(duration, new HitLeaderMessage { Player = playerNo });
            duration += time;
        }
    }
}
