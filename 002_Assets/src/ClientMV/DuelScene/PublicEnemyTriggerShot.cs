/*
 * Plays the Public Enemy trigger: the center target gets a hit blink and the other targets a white
 * blink. After AttackStartTime, each inner execution is merged in turn, and each merge advances
 * duration so later executions follow earlier ones. Pincer attacks are played through a dedicated
 * PincerAttackShot, HP-setting executions are skipped, and all other executions use the generic
 * merge.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class PublicEnemyTriggerMessage : TriggerPresentationMessageBase
    {
        /// <summary>
        /// The slot that receives the hit blink, as distinct from the targets that blink white.
        /// </summary>
        public Slot CenterTarget;
    }

    public class PublicEnemyTriggerShot : UnrolledShotBase
    {
        public PublicEnemyTriggerShot(ClientMV.Data.TriggerPresentationData trigger, System.Collections.Generic.List<Slot> targets, Slot centerTarget, EvtaRel.Duel.Execution.TriggerExecution execution, EvtaRel.Duel.Duel duel)
            : base(trigger)
        {
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, HitBlinkList = new System.Collections.Generic.List<Slot> { centerTarget }, WhiteBlinkList = targets });
            // Uses TryGetTriggerTiming rather than the indexer, unlike most triggers here.
            duration += trigger.TryGetTriggerTiming("AttackStartTime");

            // Order matters: each branch that merges moves duration forward, so the next execution
            // starts where the previous one ended.
            foreach (var factor in execution.Executions)
            {
                var per = factor as EvtaRel.Duel.Execution.PincerAttack;
                if (per != null)
                {
                    var shot = new PincerAttackShot(per.AttackResults, trigger);
                    // The PincerAttackShot is built from the pincer's attack results and shares
                    // this trigger's data.
                    duration = Merge(shot, duration);
                }
                else if (factor is EvtaRel.Duel.Execution.SetCharacterHp) { }
                else duration = Merge(factor, duel, duration);
            }
        }
    }
}
