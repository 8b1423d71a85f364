/*
 * Plays a leader skill whose base does not add the common start effect, so it adds that effect
 * itself. It merges the opponent's resource change at a point in the trigger's timing and adds a
 * message carrying the player's own resource change. It then extends the shot by the trigger's
 * Duration.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel;
using ClientMV.Data;
using ClientMV.Presentation;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class SpiderManLeaderSkillTriggerMessage : PresentationMessageBase
    {
        public Leader MyLeader;
        public TriggerPresentationData Trigger;
        public SetPlayerResourceCount SetResource;
    }
    /// <summary>
    /// スパイダーマンリーダースキル
    ///【制限(M)】
    /// ・自分のコスト7以上のキャラカードをドローした際にこのリーダースキルを使用する。
    ///【制限(MW)】
    /// ・自分のコスト7以上のキャラカードがエボリューションした際にこのリーダースキルを使用する。
    /// パッシブ発動のリーダースキルにより、自分のプレイヤーリソースカード全て相手のシールドにして
    /// 自分のデッキからコスト0のキャラカード１枚ドローする
    ///
    /// 演出時間：ただそれを表示し終わる時間
    /// </summary>
    internal class SpiderManLeaderSkillTriggerShot : UnrolledShotBase
    {
        public SpiderManLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader myLeader, SetPlayerResourceCount mySetResource, SetPlayerResourceCount opponentSetResource, Duel duel)
            : base(trigger)
        {
            Dictionary<string, float> timing = trigger.TriggerTiming;

            // Timing must also contain LeaderCommonEffectStartTime; without the key the common
            // effect is skipped instead of the lookup throwing.
            if (trigger.IsUsingLeaderCommonEffect && Timing.ContainsKey("LeaderCommonEffectStartTime"))
            {
                // スキル共通発動演出
                TriggerMessage.PlayLeaderSkillStart(messages, Timing["LeaderCommonEffectStartTime"], myLeader, trigger);
            }

            // Read from trigger.TriggerTiming, a separate table from Timing; the opponent's
            // resource change starts at WebReturnStartTime.
            float opponentGetResourceTiming = timing["WebReturnStartTime"];
            Merge(opponentSetResource, duel, opponentGetResourceTiming);
            messages.Add(duration, new SpiderManLeaderSkillTriggerMessage { Trigger = trigger, MyLeader = myLeader, SetResource = mySetResource });
            duration += trigger.Duration;
        }
    }
}
