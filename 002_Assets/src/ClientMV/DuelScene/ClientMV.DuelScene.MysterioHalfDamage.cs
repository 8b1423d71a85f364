using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using UnityEngine;
using ClientMV.Data.UI;
using ClientMV.Presentation;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// ClientMV.DuelScene DB 경로의 PresentationDataRepository Data설정에 Trigger 에 넣어주시면 됩니다.<br/>
    ///    <br/>
    /// trigger.TriggerPrefab = { "프리팹 키", 프리팹의 DB 경로 }<br/>
    /// trigger.TriggerTiming = { "타이밍 키", 원하는 시간 } <br />
    /// </summary>
    public class MysterioHalfDamage : TriggerShotBase
    {
        /// <summary>
        /// conditionId, cardId and parameters are not used here. They are only handed to the shield
        /// message.
        /// </summary>
        public MysterioHalfDamage(TriggerPresentationData trigger, Slot from, List<Slot> targets, int conditionId, int cardId, Dictionary<string, string> parameters)
            : base(trigger)
        {
            //// 이펙트 재생
            TriggerMessage.PlayBlink(messages, Timing["TriggerBlinkStartTime"], trigger, from, targets, TargetBlinkType.Effect);


            var shieldBlockLog = BattleLogFactory.Trigger("MysterioSpiderManFarFromHomeQuentinBeck", new List<TargetInfo>());
            // The log is posted at the current duration with an empty target list.
            messages.Add(duration, new ShowBattleLog(shieldBlockLog));



            // 이펙트 재생 끝
            TriggerMessage.CreateCustomMessage<MysterioCreateShieldTriggerMessage>(messages, duration, trigger, from, targets, msg =>
            {
                // The shield message is queued at duration, the same instant as the log, not after
                // the blink.
                msg.ConditionId = conditionId;
                msg.CardId = cardId;
                // This is the caller's dictionary instance itself, not a copy.
                msg.Parameters = parameters;
            });

            this.duration += trigger.Duration;
        }
    }
}
