/*
 * Queues a set-phase message for a player at the shot's running duration. Subclasses fix the phase
 * and lengthen the duration, either before the message (the base delay) or after it.
 */
using EvtaRel;
using ClientMV.Presentation;
using ClientMV.Data;
using Melvezo;
using Silvervine.Core;
using EvtaRel.Duel;
using Silvervine;

namespace ClientMV.DuelScene
{
    public class SetPhaseShot : PresentationShotBase
    {
        public SetPhaseShot(PlayerNo playerNo, Phase phase, float delay)
        {
            duration += delay;
            messages.Add(duration, new SetPhaseMessage { Player = playerNo, PhaseToSet = phase });
        }

        public SetPhaseShot(PlayerNo playerNo, Phase phase) : this(playerNo, phase, 0f)
        {
        }
    }

    //드로우 페이즈
    public class SetDrawPhaseShot : SetPhaseShot
    {
        public SetDrawPhaseShot(PlayerNo playerNo, bool isMyTurn)
            : base(playerNo, Phase.DrawPhase, 0)
        {
            if (isMyTurn)
            {
                // This time is added after the message, so only the local player's draw holds
                // later shots back while the hand realigns.
                duration += PresentationTimingConstants.HandCardsAlignDuration;
            }
        }
    }

    public class SetEveryTurnTrigerPhaseShot : SetPhaseShot
    {
        public SetEveryTurnTrigerPhaseShot(PlayerNo playerNo, float delay = 0)
            : base(playerNo, Phase.EveryTurnTriggerPhase, 0)
        {
            // This delay is added after the phase message, so it lengthens the shot without moving
            // the message.
            duration += delay;
        }
    }

    public class SetMainPhaseShot : SetPhaseShot
    {
        public SetMainPhaseShot(PlayerNo playerNo, float delay = 0)
            : base(playerNo, Phase.MainPhase, 0)
        {
            // This is queued at the same time as the phase change.
            messages.Add(duration, new DuelSceneMainModule.UpdateAfterUseCardMessage { PlayerNo = playerNo });
        }
    }
}
