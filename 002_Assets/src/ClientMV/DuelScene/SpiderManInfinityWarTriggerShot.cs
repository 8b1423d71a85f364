/*
 * Plays a web shot and a move, then possibly a follow-up combat attack. A
 * SpiderManInfinityWarMessage is queued at WebShootStartTime and the move execution is merged at
 * MoveStartTime. When there is more than one target, CombatShotFactory builds a combat shot from
 * the moved character at moveEndSlot against targets[1]. That shot is merged at the current
 * duration, and the duration is extended by its hit timing plus 0.1.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using EvtaRel.Duel;
using EvtaRel.Data;
using Melvezo;

namespace ClientMV.DuelScene
{
    public class SpiderManInfinityWarTriggerShot : TriggerShotBase
    {
        public SpiderManInfinityWarTriggerShot(TriggerPresentationData trigger , Slot from, List<Slot> targets, MoveCharacter moveExecution, Slot moveEndSlot, Duel duel) : base(trigger)
        {
            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Hit);

            //ウェブシューティング
            messages.Add(Timing["WebShootStartTime"], new SpiderManInfinityWarMessage()
            {
                Trigger = trigger,
                From = from,
                Targets = targets,
            });

            //移動演出           
            Merge(moveExecution, duel, Timing["MoveStartTime"]);
            
            // The duration is updated before the follow-up is built, so the extra attack is merged
            // after the trigger's own length.
            duration += trigger.Duration;

            //追加攻撃がある
            if(targets.Count > 1)
            {
                //追加攻撃が無い場合，dummyが発生するため再生しない
                int cardID = moveExecution.CardID;
                string cardName = duel.FindCardDesc(moveExecution.CardID).Name;

                //追加攻撃
                var data1 = new CombatTargetData(moveEndSlot, from.Character, null, cardID, cardName);
                // Only the second target gets the follow-up attack; targets after index 1 are
                // ignored here.
                var data2 = new CombatTargetData(targets[1], null);

                // The presentation data is looked up by the card's name with the Character kind,
                // and that same name also builds the attacker's target data.
                var factory = Melvezo.GameSystem.FindModule<CombatShotFactory>();
                var presentationData = factory.GetCombatPresData(data1.Name, CombatDataType.Character);
                var triggerShot = factory.CreateShot(data1, data2, presentationData);
                //移動後演出を再生
                Merge(triggerShot, duration);

                // For example, trigger Duration 2.0 and a hit timing of 0.6 give 2.0 + 0.6 + 0.1 =
                // 2.7.
                duration += triggerShot.GetHitTiming(); 

                //きちんと終了するまで待つ（無駄な待機になる可能性あり）ため
                duration += 0.1f;
            }
        }
    }
}
