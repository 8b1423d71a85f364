/*
 * Blinks source and targets, then sends two messages of the same type. One is created at time 0
 * with the trigger, source and targets; the other is added at the current duration with From,
 * Trigger and Targets set. The length is trigger.Duration plus, when "ShootDelayTime" is
 * configured, that delay for each target. The helper picks where something is spawned relative to
 * the source. Subclasses such as the Iron Man shot run this constructor first.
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
    /// スターロード 消滅の征服トリガーショット
    /// </summary>
    public class StarLordAnnihilationConquestTriggerShot : TriggerShotBase
    {
        public StarLordAnnihilationConquestTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int sourceCardID, string sourceCardName, bool bounceUp = false)
            : base(trigger)
        {
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);

            //Emitter生成のみ別
            TriggerMessage.CreateCustomMessage<StarLordAnnihilationConquestTriggerMessage>(messages, 0.0f, trigger, from, targets, null);

            //エフェクトタイミング以外のトリガーも実行するように変更
            messages.Add(duration, new StarLordAnnihilationConquestTriggerMessage()
            {
                From = from,
                Trigger = trigger,
                Targets = targets,
            });

            //MEMO:可変尺だが、見栄えのためにミサイル数で尺を伸ばす
            //このClient時間が尺の目安となる
            duration += trigger.Duration;
            // The key is optional. With four targets and ShootDelayTime 0.1 the shot grows by 0.4,
            // and without the key only trigger.Duration counts.
            if (Timing.ContainsKey("ShootDelayTime"))
            {
                duration += targets.Count * Timing["ShootDelayTime"];
            }
        }

        /// <summary>
        /// ターゲットに合わせた生成位置を決める
        /// </summary>
        public Vector3 GetTargetPosition(Slot from, List<Slot> targets)
        {
            // With one target the result is that target's position. Otherwise, if no target has a
            // smaller z than the source, it is one unit forward of the source; if any does, it is
            // one unit back. For example, a source at z 0 with targets at z 1 and 2 gives source
            // plus forward. An empty list also gives forward.
            if (targets.Count == 1)
            {
                return targets[0].transform.position;
            }

            //上部ターゲットが0の場合
            if (targets.Where(s => from.transform.position.z > s.transform.position.z).Count() <= 0)
            {
                //上部生成に変更
                return from.transform.position + Vector3.forward;
            }

            //それ以外は下側に生成する
            return from.transform.position + Vector3.back;
        }
    }
}
