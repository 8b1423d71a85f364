/*
 * Sends the turn number to the turn display, the blitz turn text and the objective controller all
 * at the same time, then adds the set-turn duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class SetTurnShot : PresentationShotBase
    {
        public SetTurnShot(int turn, bool DisableTurnAnnouncement)
        {
            messages.Add(duration, new SetTurnMessage() { Turn = turn});
            messages.Add(duration, new SetBlitzTurnText() { Turn = turn });
            // D2 zero-pads the number, so turn 7 shows as "07", and the announcement is hidden
            // when it is disabled.
            messages.Add(duration, new SetObjectiveControllerMessage() { Type = ObjectiveControllerType.Turn, Text = string.Format("{0:D2}", turn), IsShow = !DisableTurnAnnouncement });
            duration += PresentationTimingConstants.SetTurnDuration;
        }
    }
}
