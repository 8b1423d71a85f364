/*
 * Pairs an effect presentation with a character move. It blinks the source and targets, plays the
 * Start prefab on the source and the TargetStart prefab on the targets, and merges a
 * MoveCharacterTriggerShot so the move begins at MoveStartTime.
 */
using ClientMV.Presentation;
using ClientMV.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    public class GridMoveCharacterTriggerShot : TriggerShotBase
    {
        public GridMoveCharacterTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, MoveCharacter moveCharacter, Duel duel) : base(trigger)
        {
            //ターゲット設定
            TriggerMessage.PlayBlink(messages, duration, trigger, from, targets, TargetBlinkType.Effect);
            
            //エフェクト再生
            TriggerMessage.PlayPrefab(messages, Timing["EffectStartTime"], from, Prefab["Start"]);
            TriggerMessage.PlayPrefab(messages, Timing["TargetEffectStartTime"], targets, Prefab["TargetStart"]);

            // The move's duration and easing come from this trigger's own Timing and Easing
            // tables, so the pace of the move is set by the trigger data.
            MoveCharacterTriggerShot moveShot = new MoveCharacterTriggerShot(moveCharacter, duel, Timing["MoveDuration"], Easing["MoveEasing"]);
            float moveStartTime = Timing["MoveStartTime"];
            Merge(moveShot, moveStartTime);

            // After the merge, the duration grows by trigger.Duration.
            duration += trigger.Duration;
        }
    }
}
