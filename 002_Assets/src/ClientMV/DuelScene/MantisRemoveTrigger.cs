/*
 * Presents a trigger that silences targets. It adds a battle log entry at the current offset and a
 * hit blink. At one shared start timing, it plays a start effect at the source slot and sends a
 * silence message. The shot is then lengthened by the trigger's duration.
 */
using System.Collections.Generic;
using UnityEngine;
using EvtaRel;
using EvtaRel.Duel;
using ClientMV.Presentation;
using ClientMV.Data;


namespace ClientMV.DuelScene
{
	public class MantisRemoveTrigger : TriggerShotBase
    {
        public MantisRemoveTrigger(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger)
        {
            var battleLog = BattleLogFactory.Trigger("MantisInfinityWarMantis",new List<TargetInfo>{ });
            messages.Add( duration, new ShowBattleLog( battleLog ) );

            TriggerMessage.PlayBlink(messages, Timing["TriggerBlinkStartTime"], trigger, from, targets, TargetBlinkType.Hit);

            TriggerMessage.PlayPrefabAt(messages, Timing["StartEffectTiming"], from, Prefab["RemoveTriggerStartEffect"], Prefab["HandPivot"]);

            TriggerMessage.CreateCustomMessage<SilenceCharacterTriggerMessage>(messages, Timing["StartEffectTiming"], trigger, from, targets,(msg) =>
            {
                // The silence message carries CharacterCondition.Interactive, cast to int, as its
                // condition id.
                msg.ConditionID = (int)CharacterCondition.Interactive;
            });

            duration += trigger.Duration;
        }
    }
}
