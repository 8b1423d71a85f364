/*
 * Schedules a trigger that has no source slot. A blink on the targets starts at the current
 * duration, a Cross prefab goes on the targets at CrossBarStartTime, and a custom fire message for
 * the same targets follows at FireStartTime.
 */
using System.Collections.Generic;
using ClientMV.Presentation;
using ClientMV.Data;
using EvtaRel.Data;
using EvtaRel.Duel;

namespace ClientMV.DuelScene
{
    public class BlasterSharpshootingEventTriggerShot : TriggerShotBase
    {
        public BlasterSharpshootingEventTriggerShot(TriggerPresentationData trigger, List<Slot> targets) : base(trigger)
        {
            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, null, targets, TargetBlinkType.Hit);

            //クロスバー発射演出
            TriggerMessage.PlayPrefab(messages, Timing["CrossBarStartTime"], targets, Prefab["Cross"]);

            //兵器再生
            TriggerMessage.CreateCustomMessage<BlasterSharpshootingEventTriggerMessage>(messages,
                                                                                        Timing["FireStartTime"],
                                                                                        trigger,
                                                                                        null,
                                                                                        targets);

            // The length comes from trigger.Duration and does not depend on the CrossBarStartTime
            // or FireStartTime offsets.
            duration += trigger.Duration;
        }
    }
}
