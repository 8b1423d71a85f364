/*
 * Blinks the source and, at the same current duration, queues a RedHulkMoveCharacterTriggerMessage
 * carrying the source, targets and move target. An immediate character move is merged at
 * TargetDownStartTime plus DownDuration; for example, 0.8 + 0.5 gives 1.3.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class RedHulkMoveCharacterTriggerShot : TriggerShotBase
    {
        public RedHulkMoveCharacterTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, MoveCharacter moveCharacter, Duel duel, Slot moveTarget) : base(trigger)
        {
            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, from, null, TargetBlinkType.Hit);

            //攻撃演出再生
            messages.Add(duration, new RedHulkMoveCharacterTriggerMessage()
            {
                Trigger = trigger,
                From = from,
                Targets = targets,
                MoveTarget = moveTarget,
            });
            //ダウン中に移動
            Merge(new MoveCharacterImmediatelyShot(moveCharacter, duel), Timing["TargetDownStartTime"] + Timing["DownDuration"]);

            // The length grows by trigger.Duration and does not depend on when the merged move
            // runs.
            duration += trigger.Duration;
        }
    }
}
