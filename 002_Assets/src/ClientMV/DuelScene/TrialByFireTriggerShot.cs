/*
 * Presents fire landing on a list of slots one after another. Each slot gets two fire effects and
 * damage at the same moment, with a fixed gap between slots. The targets list only blinks.
 */
using System.Collections.Generic;
using ClientMV.Data;
using IxmeZa;

namespace ClientMV.DuelScene
{
    public class TrialByFireTriggerShot : ClientMV.Presentation.TriggerShotBase
    {
        public TrialByFireTriggerShot(TriggerPresentationData trigger,
            List<Slot> targets, List<Slot> slots) : base(trigger)
        {
            ClientMV.Presentation.TriggerMessage.PlayBlink(messages, duration, trigger, null, targets,
                ClientMV.Presentation.TargetBlinkType.Hit);
            
            // Slot을 섞어주는 이유
            // : 짝 수 번쨰의 Slot은 NPC의 HitTarget으로, 홀 수 번째의 Slot은 Player의 HitTarget으로 타격되기때문에, 임의로 섞어줌 
            slots.Shuffle();

            float timing = Timing["FireStartTime"];
            
            foreach (var slot in slots)
            {
                ClientMV.Presentation.TriggerMessage.PlayPrefab(messages, timing, slot, Prefab["Fire1"]);
                ClientMV.Presentation.TriggerMessage.PlayPrefab(messages, timing, slot, Prefab["Fire2"]);
                ClientMV.Presentation.TriggerMessage.PlayDamaged(messages, timing, slot, trigger.HitData);

                // With FireStartTime 0.5 and FireInterval 0.2, three slots burn at 0.5, 0.7 and
                // 0.9. The shot length stays trigger.Duration whatever the slot count.
                timing += Timing["FireInterval"];
            }

            duration += trigger.Duration;
        }
    }
}
