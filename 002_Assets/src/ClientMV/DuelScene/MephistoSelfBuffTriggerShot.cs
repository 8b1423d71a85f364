/*
 * Plays a self-buff on one slot: a hit blink at the current duration, then the Buff prefab on the
 * same slot at EffectStartTime, with the length extended by trigger.Duration.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using System.Linq;
using EvtaRel.Duel;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class MephistoSelfBuffTriggerShot : TriggerShotBase
    {
        public MephistoSelfBuffTriggerShot(TriggerPresentationData trigger, Slot from) : base(trigger)
        {
            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);

            //エフェクト再生
            TriggerMessage.PlayPrefab(messages,
                                      Timing["EffectStartTime"],
                                      from,
                                      Prefab["Buff"]);

            duration += trigger.Duration;
        }
    }
}
