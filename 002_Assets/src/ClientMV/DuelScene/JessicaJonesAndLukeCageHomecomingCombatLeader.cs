/*
 * Moves a character between slots with a floating flight instead of the default move. The
 * constructor queues a blink on the source, a speedline effect turned from source to target, and a
 * sound. After the floating start time it queues a move message that uses this class's own tween,
 * then extends the shot by the float time. The duel phase decides which battle log is shown.
 * HomeComingVultureFloatingMoveAction builds that tween: it lifts the character, waits out the
 * float, then slides the character across x and z to the target.
 */
using ClientMV.Data;
using DG.Tweening;
using IxmeZa;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.DuelScene
{
    ///<summary>
    /// vultureSpiderManHomecoming Move Action
    ///</summary>
    public class VultureSpiderManHomecomingMoveCharacterShot : FloatingMoveCharacterShotBase
    {
        //moveCharacter shot 의 assetbundle name 이 다르기 떄문에 BaseClass로 넘김
        //또한 tween(moveaction)정보 가 다르기 문에 changestate도 changestate message를 쓰는것이아닌 startmove 상태에서 줘야됨
        //배틀로그도 따로
        public VultureSpiderManHomecomingMoveCharacterShot(EvtaRel.Duel.Execution.MoveCharacter exec, EvtaRel.Duel.Duel duel, Slot from, Slot target) : base("VultureHomeComing")
        {
            // The blink is queued at the shot's starting duration, before any advance, so it
            // begins with the shot.
            Presentation.TriggerMessage.PlayBlink(this.messages, duration, Trigger, from);
            // The callback receives the spawned effect and rotates it along the line between the
            // source and target slot positions.
            Presentation.TriggerMessage.PlayPrefab(this.messages, Timing["SpeedlineStartTime"], from.Character, this.Trigger.TriggerPrefab["Speedline"], (obj) =>
            {
                var startpos = from.transform.position;
                var endpos = target.transform.position;
                obj.GetComponent<Presentation.EffectRotationHelper>().Process(startpos, endpos, null);
            });
            Presentation.TriggerMessage.PlayPrefab(this.messages, Timing["SoundStartTime"], from.Character, this.Trigger.TriggerPrefab["SpeedSound"]);

            // Advancing duration here makes the move message below start only after the floating
            // start time.
            duration += Timing["FloatingStartTime"];

            messages.Add(duration, new Presentation.MoveCharacterMessage
            {
                CardID = exec.CardID,
                StartSlotEnum = exec.StartSlotEnum,
                TargetSlotEnum = exec.TargetSlotEnum,
                MoveAction = HomeComingVultureFloatingMoveAction,
                IgnoreChangeState = true
            });

            // After this advance, the trigger battle log queued below lands at the end of the
            // float.
            duration += Timing["FloatingDuration"];

            // In the every-turn trigger phase, a named trigger log with an empty target list is
            // shown. In every other phase, CreateBattleLogMessage builds the log from the duel and
            // card ID.
            if (duel.Phase == EvtaRel.Phase.EveryTurnTriggerPhase)
            {
                var battleLog = global::BattleLogFactory.Trigger("VultureSpiderManHomecomingAdrianToomes", new List<EvtaRel.Duel.TargetInfo>());

                messages.Add(duration, new Presentation.ShowBattleLog(battleLog));
            }

            else
                CreateBattleLogMessage(duel, exec.CardID);
        }

        /// <summary>
        /// Returns a sequence that runs three steps in order: a callback starts a bounce using the
        /// floating duration, distance and ease and marks the character floating; an interval of
        /// that same duration lets the rise play out; finally the character moves to the target
        /// over the move duration with the move easing.
        /// </summary>
        public DG.Tweening.Tween HomeComingVultureFloatingMoveAction(Character character, Vector3 position)
        {
            var seq = DG.Tweening.DOTween.Sequence();

            // The target's z is carried in the Vector2's y component for the XZ move.
            var targetPos = new Vector2(position.x, position.z);

            seq.AppendCallbackFix(() =>
            {
                character.BounceUp(Timing["FloatingDuration"], Timing["FloatingDistance"], Easing["FloatingEase"]);
                character.IsFloating = true;
            });
            seq.AppendIntervalFix(Timing["FloatingDuration"]);
            seq.Append(character.transform.DOMoveXZ(targetPos, Timing["MoveDuration"], false).SetEase(Easing["MoveEasing"]));

            return seq;
        }

    }
}
