/*
 * Builds a debuff shot from three configured effects, each at the timing key of the same name: one
 * on the source slot, a water transition on each target, and a debuff on each target retextured
 * from its character. The shot lasts trigger.Duration.
 */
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
    public class HydroManReduceAttack : TriggerShotBase
    {
        public HydroManReduceAttack(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            //// 이펙트 재생
            var fromPrefab = trigger.TriggerPrefab["DebuffStart"];
            // Prefab and timing tables share key names here, so each effect needs an entry in
            // both.
            var fromStartTime = trigger.TriggerTiming["DebuffStart"];

            // @from is the from parameter; this effect plays on the source slot alone.
            TriggerMessage.PlayPrefab(messages, fromStartTime, @from, fromPrefab);

            var transitionPrefab = trigger.TriggerPrefab["WaterDebuffToTarget"];
            var transitionStartTime = trigger.TriggerTiming["WaterDebuffToTarget"];

            TriggerMessage.PlayPrefab(messages, transitionStartTime, targets, transitionPrefab);

            var effectStartTime = trigger.TriggerTiming["DebuffToTarget"];
            var effectPrefab = trigger.TriggerPrefab["DebuffToTarget"];

            // Each target's copy is retextured from that slot's Character using the "billboard"
            // target.
            TriggerMessage.PlayPrefab(messages, effectStartTime, targets, effectPrefab, (slot, obj) =>
            {
                MainTextureTargetContainer.Apply(obj, slot.Character, "billboard");
            });



            // The length does not read the three start keys, so moving them does not change when
            // the shot ends.
            this.duration += trigger.Duration;
        }
    }
}
