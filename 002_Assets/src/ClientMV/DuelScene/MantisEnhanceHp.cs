/*
 * Presents an HP enhance trigger. It adds a battle log entry with no targets at the current offset
 * and a white blink. At one shared start timing, it plays a start effect at the source slot and an
 * enhance effect on each target. The shot then grows by the trigger's duration.
 */
using System.Collections.Generic;
using UnityEngine;
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Presentation;
using ClientMV.Data;

namespace ClientMV.DuelScene
{
    public class MantisEnhanceHp : TriggerShotBase
    {
        public MantisEnhanceHp(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            var battleLog = BattleLogFactory.Trigger("MantisInfinityWarMantis",new List<TargetInfo>{ });
            messages.Add( duration, new ShowBattleLog( battleLog ) );

            TriggerMessage.PlayBlink(messages, Timing["TriggerBlinkStartTime"], trigger, from, targets,TargetBlinkType.White);

            TriggerMessage.PlayPrefabAt(messages, Timing["StartEffectTiming"], from, Prefab["EnhanceStartEffect"], Prefab["HandPivot"]);

            TriggerMessage.PlayPrefab(messages, Timing["StartEffectTiming"], targets, Prefab["EnhanceEffect"]);

            duration += trigger.Duration;
        }
    }
}
