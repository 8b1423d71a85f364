/*
 * Presents a battle-line attack on a leader as a timed sequence. A start effect is followed by a
 * melee motion for the source card, a squirrel summon and a fade-out, each placed at its own
 * offset from the trigger's timing.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using System.Linq;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class SquirrelGirlBattleLineAttackTriggerShot : TriggerShotBase
    {
        public SquirrelGirlBattleLineAttackTriggerShot(TriggerPresentationData trigger, Slot from, Leader target,
            TriggerExecution triggerExecution)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect {From = from, Trigger = trigger});

            // The attack motion comes from the repository's default melee data, not from the
            // trigger.
            var data = PresentationDataRepository.Data.DefaultCombatMotionData.MeleeAttackData;
            var timing = trigger.TriggerTiming;

            messages.Add(timing["AttackStartTime"], new CharacterMeleeAttackMessage
            {
                CardID = triggerExecution.SourceCardId,
                PresentationData = data,
                TargetSlotEnum = -1,
            });

            messages.Add(timing["SquirrelStartTime"], new SquirrelGirlSummonSquirrelsTriggerMessage
            {From = from, Trigger = trigger, TargetLeader = target});

            messages.Add(timing["FadeOutStartTime"], new SquirrelGirlFadeOutTriggerMessage
            {
                From = from,
                Trigger = trigger,
                TargetLeader = target,
                CardID = triggerExecution.SourceCardId,
                CardName = triggerExecution.SourceCardName
            });

            // Only trigger.Duration lengthens the shot; the offsets used above do not.
            this.duration += trigger.Duration;
        }
    }
}
