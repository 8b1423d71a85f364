/*
 * A combat trigger shot whose base constructor receives the source and targets. This constructor
 * adds a blink, plays the MyScan and OppScan UI prefabs at the Player1 and Player2 life gauges at
 * ScanStartTime, and then advances the duration by FireStartTime.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class RocketRaccoonDamageTargetsTriggerShot : CombatTriggerShotBase
    {
        public RocketRaccoonDamageTargetsTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets) : base(trigger, from, targets)
        {
            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);

            //スキャン再生
            TriggerMessage.PlayPrefabUI(messages,
                                        Timing["ScanStartTime"],
                                        Prefab["MyScan"],
                                        EffectUIPosition.LifeGauge,
                                        PlayerNo.Player1);

            //スキャン再生
            TriggerMessage.PlayPrefabUI(messages,
                                        Timing["ScanStartTime"],
                                        Prefab["OppScan"],
                                        EffectUIPosition.LifeGauge,
                                        PlayerNo.Player2);

            //リーダー演出再生まで待つ
            duration += Timing["FireStartTime"];
        }

        /// <summary>
        /// Selects the Leader kind of combat presentation data for the base class, where the Ronin
        /// shot picks the Character kind instead.
        /// </summary>
        protected override CombatPresentationData GetCombatPresentationData() => GetData(CombatDataType.Leader);
    }
}
