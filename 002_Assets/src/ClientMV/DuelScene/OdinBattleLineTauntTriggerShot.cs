/*
 * Schedules the taunt start effect and the taunt message aimed at a leader at the same time, then
 * lengthens the shot by the trigger's duration.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class OdinBattleLineTauntTriggerMessage : TriggerPresentationMessageBase
    {
        public Leader LeaderTarget;
    }

    public class OdinBattleLineTauntTriggerShot : TriggerShotBase
    {
        public OdinBattleLineTauntTriggerShot(TriggerPresentationData trigger, Slot from, Leader leaderTarget) : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect {Trigger = trigger, From = from});

            // Both messages share the current duration as their start time.
            messages.Add(duration, new OdinBattleLineTauntTriggerMessage {From = from, LeaderTarget = leaderTarget, Trigger = trigger});

            duration += trigger.Duration;
        }
    }
}
