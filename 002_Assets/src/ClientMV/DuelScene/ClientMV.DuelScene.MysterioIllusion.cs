using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using UnityEngine;
using ClientMV.Presentation;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// ClientMV.DuelScene DB 경로의 PresentationDataRepository Data설정에 Trigger 에 넣어주시면 됩니다.<br/>
    ///    <br/>
    /// trigger.TriggerPrefab = { "프리팹 키", 프리팹의 DB 경로 }<br/>
    /// trigger.TriggerTiming = { "타이밍 키", 원하는 시간 } <br />
    /// </summary>
    public class MysterioIllusion : TriggerShotBase
    {
        /// <summary>
        /// There is no source slot, so every effect here plays on the targets only.
        /// </summary>
        public MysterioIllusion(TriggerPresentationData trigger, List<Slot> targets)
            : base(trigger)
        {
            //// 이펙트 재생
            var droneStartTime = Timing["DroneTiming"];
            var drone = Prefab["Drone"];
            // The drone and the debuff play per target at their own Timing keys.
            TriggerMessage.PlayPrefab(messages, droneStartTime, targets, drone);

            var debuffStartTime = Timing["DebuffTiming"];
            var debuff = Prefab["DebuffEffect"];
            TriggerMessage.PlayPrefab(messages, debuffStartTime, targets, debuff, (slot, obj) =>
            {
                // The callback runs for each spawned debuff object together with the slot it was
                // placed on.
                MainTextureTargetContainer.Apply(obj, slot.Character, "billboard");
            });



            // The length is Trigger.Duration, independent of DroneTiming and DebuffTiming.
            this.duration += Trigger.Duration;
        }
    }
}
