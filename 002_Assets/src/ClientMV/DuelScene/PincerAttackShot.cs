/*
 * Plays several combat results as one pincer attack. Each result's combat shot starts a fixed
 * delay after the previous one, and Build reports the latest end.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class PincerAttackShot : PresentationShotBase
    {
        private readonly List<CombatPerSlotCharacterResult> attackResults;
        private readonly TriggerPresentationData trigger;

        public PincerAttackShot(List<CombatPerSlotCharacterResult> attackResults, TriggerPresentationData trigger)
        {
            this.attackResults = attackResults;
            this.trigger = trigger;
        }

        public override float Build()
        {
            float maxDuration = 0.0f;
            // If EachTargetDelay is missing it falls back to 0, so all combat shots start
            // together.
            float eachTargetDelay = trigger.TryGetTriggerTiming("EachTargetDelay", 0.0f);
            float startDelay = 0.0f;

            CombatShotFactory factory = Melvezo.GameSystem.FindModule<CombatShotFactory>();
            foreach (var combatResult in attackResults)
            {
                CombatShotBase shot = factory.CreateShot(combatResult);
                // Build keeps the largest value Merge returns rather than a sum. startDelay grows
                // per result, e.g. 0, 0.2 and 0.4 for three results with a 0.2 delay. An empty
                // list returns 0.
                float duration = Merge(shot, startDelay);
                maxDuration = Mathf.Max(duration, maxDuration);
                startDelay += eachTargetDelay;
            }

            return maxDuration;
        }
    }
}
