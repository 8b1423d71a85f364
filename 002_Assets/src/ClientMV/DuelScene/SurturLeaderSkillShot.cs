/*
 * Splits the targets so that only those holding a character controlled by the opponent of
 * usePlayerNo are hit-blinked. The skill message gets both the full list and the hit list, and the
 * shot lasts the trigger's length.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using UnityEngine;

namespace ClientMV.DuelScene
{
    internal class SurturLeaderSkillShot : TriggerShotBase
    {
        public SurturLeaderSkillShot(PlayerNo usePlayerNo, TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            var hitTargets = new List<Slot>();

            foreach (var slot in targets)
            {
                var character = slot.Character;

                if (character == null)
                {
                    continue;
                }

                // Empty slots and the user's own characters are left out of hitTargets but stay in
                // Targets.
                if (character.Card.Controller == usePlayerNo.GetOppositePlayerNo())
                {
                    hitTargets.Add(slot);
                }
            }

            messages.Add(duration, new TriggerStartEffect()
            {
                Trigger = trigger,
                HitBlinkList = hitTargets,
            });

            // HitTarget lets the message treat the opponent's characters differently from the rest
            // of the targets.
            messages.Add(duration, new SurturLeaderSkillMessage()
            {
                Trigger = trigger,
                Targets = targets,
                HitTarget = hitTargets,
            });

            duration += trigger.Duration;
        }
    }
}
