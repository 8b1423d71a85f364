/*
 * Presents a firearm trigger on top of CombatTriggerShotBase. It queues the start effect, plus a
 * groggy effect when the type is KnockOut, and advances 0.6. Combat data comes from
 * FirearmCombatLeader, and Build appends an optional post delay.
 */
using System.Collections.Generic;
using ClientMV.Data;
using EvtaRel.Data;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class SimpleFireTriggerShot : CombatTriggerShotBase
    {
        /// <summary>
        /// Kept so Build can read PostDelay after construction.
        /// </summary>
        TriggerPresentationData trigger;

        public SimpleFireTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, TriggerType type)
            : base(trigger, from, targets, true)
        {
            this.trigger = trigger;

            messages.Add(duration, new TriggerStartEffect{
                From = from,
                HitBlinkList = targets,
                Trigger = trigger
            });

            // Only KnockOut triggers add the groggy effect, and it plays at the same moment as the
            // start effect.
            if (type == TriggerType.KnockOut)
            {
                messages.Add(duration, new TriggerGroggyEffect{
                    From = from,
                    Trigger = trigger
                });
            }

            duration += 0.6f;
        }

        protected override CombatPresentationData GetCombatPresentationData()
        {
            return GetData("FirearmCombatLeader");
        }

        public override float Build()
        {
            var build = base.Build();

            //後追的延遲
            build += trigger.TriggerTiming.GetOrDefault("PostDelay", 0f);

            return build;
        }
    }

}
