/*
 * Plays the Frost Giant Berserker trigger as a start effect, then one melee attack per target in
 * sequence. For each target, a slash message and a character melee attack message are queued at
 * the same time. The duration is then advanced past that attack's backstep, advance and return
 * phases plus a short gap, so the next target's attack starts after the previous one finishes.
 */
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    public class FrostGiantBerserkerTriggerMessage : TriggerPresentationMessageBase
    {
        public Slot Target;
        /// <summary>
        /// Delay before the slash starts; set to the melee backstep duration.
        /// </summary>
        public float SlashStartDelay;
        /// <summary>
        /// Delay before the hit effect; set to backstep plus advance, so the hit lands when the
        /// attacker reaches the target.
        /// </summary>
        public float HitEffectStartDelay;
    }

    public class FrostGiantBerserkerTriggerShot : TriggerShotBase
    {
        public FrostGiantBerserkerTriggerShot(ClientMV.Data.TriggerPresentationData trigger, Slot from, System.Collections.Generic.List<Slot> targets, int fromId)
            : base(trigger)
        {
            var meleeData = ClientMV.Data.DB.PresentationDataRepository.Data.DefaultCombatMotionData.MeleeAttackData;
            var timings = trigger.TriggerTiming;

            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger, HitBlinkList = targets });
            // All attacks begin after the configured EffectStartTime; with an empty target list,
            // only the start effect and this offset are added.
            duration += timings["EffectStartTime"];
            foreach (var target in targets)
            {
                messages.Add(duration, new FrostGiantBerserkerTriggerMessage
                {
                    From = from,
                    Trigger = trigger,
                    Target = target,
                    SlashStartDelay = meleeData.Backstep.BackstepDuration,
                    HitEffectStartDelay = meleeData.Backstep.BackstepDuration + meleeData.Advance.AdvanceDuration
                });
                // ShowRedBlink is false because the start effect already blinks the targets.
                messages.Add(duration, new CharacterMeleeAttackMessage
                {
                    CardID = fromId,
                    PresentationData = meleeData,
                    TargetSlotEnum = (int)target.SlotEnum,
                    ShowRedBlink = false
                });
                // With Backstep 0.2, Advance 0.3 and Return 0.25, each target adds 0.95 including
                // the 0.2 gap, so the second attack starts 0.95 after the first.
                duration += meleeData.Backstep.BackstepDuration;
                duration += meleeData.Advance.AdvanceDuration;
                duration += meleeData.Return.ReturnDuration;
                duration += 0.2f;
            }
        }
    }
}
