/*
 * Queues two messages at the same time: one says which player's side the turn is on, and one says
 * whether the objective controller shows its turn announcement, hidden when announcements are
 * disabled.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class SetTurnSideShot : PresentationShotBase
    {
        public SetTurnSideShot(PlayerNo playerNo, bool isMyTurn, bool DisableTurnAnnouncement)
        {
            messages.Add(duration, new SetTurnSideMessage() { Player = playerNo, IsMyTurn = isMyTurn });
            messages.Add(duration, new SetObjectiveControllerMessage() { Type = ObjectiveControllerType.Turn, IsShow = !DisableTurnAnnouncement });
        }
    }
}
