/*
 * Builds Spider-Man's Infinity War trigger. After the source blinks, a web message goes to all
 * targets at WebShootStartTime and the move execution is merged at MoveStartTime. When a second
 * target exists, a character combat shot follows the full trigger duration. It strikes from the
 * slot the character moved into, against that second target.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Melvezo;
using ClientMV;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class SpiderManInfinityWarMessage : TriggerPresentationMessageBase { }
    public class SpiderManInfinityWarTriggerShot : TriggerShotBase
    {
        public SpiderManInfinityWarTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, MoveCharacter moveExecution, Slot moveEndSlot, Duel duel) : base(trigger)
        {
            // Only the source blinks; targets is passed as null.
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);
            messages.Add(Timing["WebShootStartTime"], new SpiderManInfinityWarMessage
            {
                Trigger = trigger,
                From = from,
                Targets = targets
            });
            Merge(moveExecution, duel, Timing["MoveStartTime"]);
            duration += trigger.Duration;

            // targets[1] is the combat defender, so a single target skips the follow-up attack.
            if (targets.Count > 1)
            {
                // The attacker is placed at moveEndSlot but keeps the source slot's character.
                var attackerData = new CombatTargetData(moveEndSlot, from.Character, null);
                var defenderData = new CombatTargetData(targets[1], null);
                var combatShotFactory = Melvezo.GameSystem.FindModule<CombatShotFactory>();

                var combatData = combatShotFactory.GetCombatPresData(attackerData.Name, CombatDataType.Character);
                var combatShot = combatShotFactory.CreateShot(attackerData, defenderData, combatData);
                
                Merge(combatShot, duration);
                // The shot ends 0.1 seconds after the combat hit rather than at the combat's end:
                // a 2.0 trigger duration plus 0.5 hit timing gives 2.6.
                duration += combatShot.GetHitTiming();
                duration += 0.1f;
            }
        }
    }
}
