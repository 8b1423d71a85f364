/*
 * The source blinks and two start effects play at the hand and weapon pivots. At "FireStartTime"
 * one fireball message is sent for all targets.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// ニコ・マイノル 火球トリガーショット
    /// </summary>
    public class NicoMinoruFireballTriggerShot : TriggerShotBase
    {
        public NicoMinoruFireballTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets)
            : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);

            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["HandStart"], Prefab["HandPivot"]);
            TriggerMessage.PlayPrefabAt(messages, Timing["EffectStartTime"], from, Prefab["WeaponStart"], Prefab["WeaponPivot"]);

            // The length added below assumes the shots are spaced FireDelay apart. For example,
            // three targets with FireDelay 0.2 add 0.4 on top of trigger.Duration, and a single
            // target adds nothing.
            TriggerMessage.CreateCustomMessage<NicoMinoruFireballTriggerMessage>(messages, Timing["FireStartTime"], trigger, from, targets);

            //可変尺
            duration += trigger.Duration + Timing["FireDelay"] * (targets.Count - 1);
        }
    }
}
