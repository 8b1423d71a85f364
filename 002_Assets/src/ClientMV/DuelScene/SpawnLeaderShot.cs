/*
 * Queues a leader spawn message for the player and lengthens the shot by the leader spawn duration
 * so later shots follow it.
 */
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;

namespace ClientMV.DuelScene
{
    internal class SpawnLeaderShot : PresentationShotBase
    {
        public SpawnLeaderShot(PlayerNo playerNo_)
        {
            messages.Add(duration, new SpawnLeaderMessage() {PlayerNo = playerNo_});
            duration += Data.PresentationTimingConstants.LeaderSpawnDuration;
        }
    }
}
