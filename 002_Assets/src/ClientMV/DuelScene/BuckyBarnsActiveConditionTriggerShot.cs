/*
 * Shows an active-condition cue on one slot: a hit blink, then at EdgeStartTime an Edge prefab
 * whose main texture is bound to the slot's character under the "billboard" key.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using DG.Tweening;
using EvtaRel.Duel;
using System.Linq;
using Melvezo;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class BuckyBarnsActiveConditionTriggerShot : TriggerShotBase
    {
        public BuckyBarnsActiveConditionTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
        {
            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);

            //フチ演出再生
            TriggerMessage.PlayPrefab(messages,
                                       Timing["EdgeStartTime"],
                                       from,
                                       Prefab["Edge"],
                                       (obj) =>
                                       {
                                         MainTextureTargetContainer.Apply(obj, from.Character, "billboard");
                                       });

            // Unlike the shots that use trigger.Duration, this length comes from the
            // ActiveDuration timing entry.
            duration += Timing["ActiveDuration"];
        }
    }
}
