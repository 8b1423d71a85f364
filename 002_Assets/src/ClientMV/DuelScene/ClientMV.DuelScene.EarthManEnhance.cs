/*
 * Builds a buff shot entirely from configured keys: an effect blink on the targets, then a start
 * prefab, a slot buff prefab and a character buff prefab on each target, each at its own timing
 * key. The shot lasts trigger.Duration.
 */
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// ClientMV.DuelScene DB 경로의 PresentationDataRepository Data설정에 Trigger 에 넣어주시면 됩니다.<br/>
    ///    <br/>
    /// trigger.TriggerPrefab = { "프리팹 키", 프리팹의 DB 경로 }<br/>
    /// trigger.TriggerTiming = { "타이밍 키", 원하는 시간 } <br />
    /// </summary>
    public class EarthManEnhance : TriggerShotBase
    {
        public EarthManEnhance(TriggerPresentationData trigger, List<Slot> targets)
            : base(trigger)
        {
            // Start times come straight from the timing table, not from a running offset, so each
            // effect's start is set only by its own key and not by the order of these calls.
            TriggerMessage.PlayBlink(messages, Timing["TriggerBlinkStartTime"], trigger, null, targets, TargetBlinkType.Effect);

            var startTiming = Timing["StartTiming"];
            var start = Prefab["Start"];
            TriggerMessage.PlayPrefab(messages, startTiming, targets, start);


            var buffStartTime = Timing["BuffStartTime"];
            var buffSlot = Prefab["BuffSlot"];
            TriggerMessage.PlayPrefab(messages, buffStartTime, targets, buffSlot);

            var characterBuffStartTime = Timing["CharacterBuffStartTime"];
            var characterBuff = Prefab["CharacterBuff"];
            // Each target's character buff copy is retextured from that slot's Character using the
            // "billboard" target.
            TriggerMessage.PlayPrefab(messages, characterBuffStartTime, targets, characterBuff, (slot, obj) =>
            {
                MainTextureTargetContainer.Apply(obj, slot.Character, "billboard");
            });


            // The shot's length is independent of the buff keys above.
            this.duration += Trigger.Duration;
        }
    }
}
