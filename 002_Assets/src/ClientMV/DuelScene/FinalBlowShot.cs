/*
 * Runs the final blow query for the player, posts the final blow display without speech, and holds
 * the timeline for the all-out attack FinalBlowDuration.
 */
using ClientMV.Presentation;
using EvtaRel;
using Melvezo;
using static ClientMV.Data.DB;

namespace ClientMV.DuelScene
{
    public class FinalBlowShot : PresentationShotBase
    {
        public FinalBlowShot(PlayerNo playerNo)
        {
            var musicPartyTime = new FinalBlowQuery() {Player = playerNo};
            musicPartyTime.Query(null);

            this.messages.Add(this.duration, 
                new ShowFinalBlowMessage() {Player = playerNo, IsSpeech = false});
            var forcedBattleDuration = PresentationDataRepository.Data.AllOutAttack.FinalBlowDuration;
            this.duration += forcedBattleDuration;
        }
    }
}
