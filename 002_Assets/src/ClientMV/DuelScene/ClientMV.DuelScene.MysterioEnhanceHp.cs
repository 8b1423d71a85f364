using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using DG.Tweening;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// ClientMV.DuelScene DB 경로의 PresentationDataRepository Data설정에 Trigger 에 넣어주시면 됩니다.<br/>
    ///    <br/>
    /// trigger.TriggerPrefab = { "프리팹 키", 프리팹의 DB 경로 }<br/>
    /// trigger.TriggerTiming = { "타이밍 키", 원하는 시간 } <br />
    /// </summary>
    public class MysterioEnhanceHp : TriggerShotBase
    {
        public MysterioEnhanceHp(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            //// 이펙트 재생
            TriggerMessage.PlayBlink(messages, Timing["TriggerBlinkStartTime"], trigger, from, targets, TargetBlinkType.Effect);


            var buffEffectStartTime = Timing["BuffStart"];
            var buffEffect = Prefab["BuffEffect"];
            TriggerMessage.PlayPrefab(messages, buffEffectStartTime, targets, buffEffect);




            // The total length comes from the trigger data.
            this.duration += Trigger.Duration;
        }
    }
}
