/*
 * Builds a leader skill presentation that runs after any common start effect the base class adds.
 * It schedules a start highlight on the target slots and a skill message carrying both leaders at
 * the current duration. It also schedules a leader resource change at the ResourceDownTime offset.
 * Then it either merges the cosmic cube execution or only extends the timeline, depending on
 * whether any targets were passed.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using Melvezo;
using UnityEngine;

using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class AntManLeaderSkillTriggerMessage : PresentationMessageBase
    {
        public Leader MyLeader;
        public Leader OppLeader;
        public TriggerPresentationData Trigger;
        public List<Slot> Targets;
    }

    /// <summary>
    /// アントマンリーダースキル
    ///ターン終了時、自分のプレイヤーリソースが相手よりも少ない場合、
    ///配置済み相手キャラ1体に撃破ダウン、スタン付与。配置済み相手キャラいない場合、キューブ配置。
    ///
    /// 演出可時間：オブジェクトに対してのみに対しての演出を再生する
    /// </summary>
    public class AntManLeaderSkillTriggerShot : LeaderSkillShotBase
    {
        public AntManLeaderSkillTriggerShot(TriggerPresentationData trigger, Leader leader, Leader oppLeader, List<Slot> targets, SetPlayerResourceCount setPlayerResource, IExecution setCosmicCube, Duel duel)
            : base(trigger, leader)
        {
            // 発動時エフェクト
            messages.Add(duration, new TriggerStartEffect { Trigger = trigger, EffectBlinkList = targets });

            // コスト演出
            messages.Add(duration, new AntManLeaderSkillTriggerMessage { Trigger = trigger, MyLeader = leader, OppLeader = oppLeader, Targets = targets });

            //リソース変化演出
            float resourceDownTime = Timing["ResourceDownTime"];
            // Copies the counts, player and source slot from the SetPlayerResourceCount execution
            // so the leader's resource display changes at ResourceDownTime, with PlayEffect turned
            // off.
            messages.Add(resourceDownTime, new SetLeaderResourceMessage
            {
                Player = setPlayerResource.PlayerNo,
                ResultResourceCount = setPlayerResource.ResultResourceCount,
                ChangeResourceCount = setPlayerResource.ChangeResourceCount,

                FromSlotEnum = setPlayerResource.FromSlotEnum,
                IsBattleLineAttack = setPlayerResource.IsMuteGetResourceVoice,
                PlayEffect = false
            });


			// With one or more targets the shot grows by the trigger's full Duration and
			// setCosmicCube is merged in. With an empty list the shot grows only by
			// ProjectileMoveTime and setCosmicCube is never played.
			if (targets.Count != 0)
            {
                duration += trigger.Duration;
                // The cube execution starts at the ResourceDiscoverTime entry of Timing rather
                // than at the current duration.
                Merge(setCosmicCube, duel, Timing["ResourceDiscoverTime"]); // リソースが増えきったあたりでキューブ追加
            }
            else
            {
                duration += Timing["ProjectileMoveTime"];
            }
        }
    }
}
