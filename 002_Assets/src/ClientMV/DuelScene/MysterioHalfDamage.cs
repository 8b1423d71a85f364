/*
 * Presents a shield trigger. After an effect blink, it schedules a battle log entry and a
 * shield-creation message at the current offset. The message carries the condition id, card id and
 * parameters exactly as passed in, and the shot is then lengthened by the trigger's duration.
 */
using System.Collections.Generic;
using EvtaRel;
using ClientMV.Presentation;
using ClientMV.Data;
using EvtaRel.Duel;
using DG.Tweening;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class MysterioHalfDamage : TriggerShotBase
	{
        public MysterioHalfDamage(TriggerPresentationData trigger, Slot from, List<Slot> targets, int conditionId, int cardId, Dictionary<string, string> parameters) : base(trigger)
		{
            TriggerMessage.PlayBlink(messages, Timing["TriggerBlinkStartTime"], trigger, from, targets,TargetBlinkType.Effect);

            var battleLog = BattleLogFactory.Trigger("MysterioSpiderManFarFromHomeQuentinBeck", new List<TargetInfo> { });
            messages.Add(duration, new ShowBattleLog(battleLog));

            // Scheduled at duration rather than at a named timing, so it starts together with the
            // battle log entry.
            TriggerMessage.CreateCustomMessage<MysterioCreateShieldTriggerMessage>(messages, duration, trigger, from, targets, (msg) =>
            {
                msg.ConditionId = conditionId;
                msg.CardId = cardId;
                msg.Parameters = parameters;
            });

            duration += trigger.Duration;
		}
    }
}
