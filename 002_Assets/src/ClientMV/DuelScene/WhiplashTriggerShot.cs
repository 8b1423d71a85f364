/*
 * Builds the Whiplash trigger as a chain of melee strikes. After the start effect, the source card
 * plays its sword melee attack against each target in turn, paired with a trigger message carrying
 * that attack's advance and backstep lengths. Duration grows per target, so the strikes play one
 * after another rather than at once.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    public class WhiplashTriggerMessage : TriggerPresentationMessageBase
    {
        public Slot Target;
        public float AdvanceDuration;
        public float BackstepDuration;
    }

    public class WhiplashTriggerShot : TriggerShotBase
    {
        #region Public Methods
        public WhiplashTriggerShot(
            TriggerPresentationData trigger, 
            Slot from, 
            List<Slot> targets,
            int fromId,
            string fromName)
        {
            var timing = trigger.TriggerTiming;

            // Melee timings come from the attacking card's own presentation data, looked up by
            // fromName, so the pacing depends on which card triggers.
            CharacterCommon commonData = CardDataRepository.GetCardPresentationData(fromName).Common;
            MeleeAttack meleeData = commonData.MeleeData.GetData(MeleeAttackType.Sword);

            messages.Add(duration, new TriggerStartEffect()
            {
                From = from,
                HitBlinkList = targets,
                Trigger = trigger,
            });


            // The first strike waits AttackStartTime after the start effect.
            duration += timing["AttackStartTime"];
            for (int i = 0; i < targets.Count; i++)
            {
                var target = targets[i];
                
                var attack = new CharacterMeleeAttackMessage()
                {
                    CardID = fromId,
                    PresentationData = meleeData,
                    TargetSlotEnum = (int)target.SlotEnum,
                    ShowRedBlink = false
                };

                // The attack and its trigger message share one start time, so they play together.
                messages.Add(duration, attack);
                messages.Add(duration, new WhiplashTriggerMessage()
                {
                    From = @from,
                    Target = target,
                    Trigger = trigger,
                    BackstepDuration = meleeData.Backstep.BackstepDuration,
                    AdvanceDuration = meleeData.Advance.AdvanceDuration,
                });

                // Each target costs backstep plus advance, followed by the return time if more
                // targets remain or 0.1 after the last one; e.g. backstep 0.2, advance 0.3, return
                // 0.4 over two targets gives 0.9 + 0.6 = 1.5 after AttackStartTime.
                duration += meleeData.Backstep.BackstepDuration;
                duration += meleeData.Advance.AdvanceDuration;

                if (i == targets.Count - 1)
                {
                    duration += 0.1f;
                } 
                else
                {
                    duration += meleeData.Return.ReturnDuration;
                }
            }
        }
        #endregion Public Methods
    }
}
