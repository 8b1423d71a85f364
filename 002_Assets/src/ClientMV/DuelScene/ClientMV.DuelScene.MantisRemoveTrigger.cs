using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// ClientMV.DuelScene DB 경로의 PresentationDataRepository Data설정에 Trigger 에 넣어주시면 됩니다.<br/>
    ///    <br/>
    /// trigger.TriggerPrefab = { "프리팹 키", 프리팹의 DB 경로 }<br/>
    /// trigger.TriggerTiming = { "타이밍 키", 원하는 시간 } <br />
    /// </summary>
    public class MantisRemoveTrigger : TriggerShotBase
    {
        public MantisRemoveTrigger(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            var cardNames = BattleLogFactory.Trigger("MantisInfinityWarMantis", new List<TargetInfo>());
            // The log uses an empty target list, so only the fixed key shapes the entry. It is
            // posted at the current duration.
            messages.Add(duration, new ShowBattleLog(cardNames));

            //// 이펙트 재생
            TriggerMessage.PlayBlink(messages, Timing["TriggerBlinkStartTime"], trigger, from, targets, TargetBlinkType.Hit);

            //// 손에서 시작되는 이펙트
            var startEffectStartTime = Timing["StartEffectTiming"];
            var startEffect = Prefab["RemoveTriggerStartEffect"];
            TriggerMessage.PlayPrefabAt(messages, startEffectStartTime, from, startEffect, Prefab["HandPivot"]);
            // The silence message is queued at StartEffectTiming, at the same instant as the hand
            // effect.
            TriggerMessage.CreateCustomMessage<SilenceCharacterTriggerMessage>(messages, startEffectStartTime, trigger, @from, targets, msg =>
            {
                // ConditionID is fixed at 0 here rather than taken from a caller.
                msg.ConditionID = 0;
            });

            // The length is trigger.Duration, independent of the Timing values used above.
            this.duration += trigger.Duration;
        }
    }
}
