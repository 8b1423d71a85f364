/*
 * Moves a character with a floating motion using the same blink, speedline and sound as the other
 * floating moves. The move runs HomeComingVultureFloatingMoveAction with IgnoreChangeState set.
 * During EveryTurnTriggerPhase a fixed trigger battle log with no targets is shown; otherwise the
 * regular battle log is created with a resource count of 0.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using DG.Tweening;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    public class VultureSpiderManHomecomingMoveCharacterShot : FloatingMoveCharacterShotBase
    {
        public VultureSpiderManHomecomingMoveCharacterShot(MoveCharacter exec, Duel duel, Slot from, Slot target) : base("VultureHomeComing")
        {
            ClientMV.Presentation.TriggerMessage.PlayBlink(messages, duration, Trigger, from, null, TargetBlinkType.Hit);
            ClientMV.Presentation.TriggerMessage.PlayPrefab(messages, Timing["SpeedlineStartTime"], 
            from.Character, 
            Trigger.TriggerPrefab["Speedline"], 
            obj =>
            {
                // Positions are taken from the slots when the prefab callback is invoked. The
                // speedline is aimed from the source slot to the target slot.
                var startPosition = from.transform.position;
                var targetPosition = target.transform.position;

                obj.GetComponent<ClientMV.Presentation.EffectRotationHelper>().Process(startPosition, targetPosition);
            });

            ClientMV.Presentation.TriggerMessage.PlayPrefab(messages, Timing["SoundStartTime"], from.Character, Trigger.TriggerPrefab["SpeedSound"]);

            duration = duration + Timing["FloatingStartTime"];


            messages.Add(duration, new MoveCharacterMessage()
            {
                CardID = exec.CardID,
                StartSlotEnum = exec.StartSlotEnum,
                TargetSlotEnum = exec.TargetSlotEnum,
                MoveAction = new System.Func<Character, UnityEngine.Vector3, DG.Tweening.Tween>(HomeComingVultureFloatingMoveAction),
                IgnoreChangeState = true
            });
            // Only FloatingDuration is added here, not the hold, move or return timings. The
            // ShowBattleLog below is therefore queued right after the float.
            duration = duration + Timing["FloatingDuration"];

            if(duel.Phase == Phase.EveryTurnTriggerPhase)
            {
                var BattleLog = BattleLogFactory.Trigger("VultureSpiderManHomecomingAdrianToomes", new System.Collections.Generic.List<TargetInfo>());
                messages.Add(duration, new ShowBattleLog(BattleLog));
            }
            else
            {
                CreateBattleLogMessage(duel, exec.CardID,0);
            }

            

        }

        /// <summary>
        /// Builds the tween that MoveCharacterMessage runs. A callback starts a bounce of
        /// FloatingDuration and FloatingDistance and marks the character floating. An interval of
        /// the same FloatingDuration then delays the horizontal move of MoveDuration with
        /// MoveEasing. For example, 0.4 + 0.6 gives a 1.0 tween.
        /// </summary>
        public Tween HomeComingVultureFloatingMoveAction(Character character, Vector3 position)
        {
            Sequence s = DOTween.Sequence();
            var XZposition = new Vector2(position.x, position.z);
            s.AppendCallbackFix(() =>
            {
                character.BounceUp(Timing["FloatingDuration"], Timing["FloatingDistance"], Easing["FloatingEase"]);
                character.IsFloating = true;
            });

            s.AppendIntervalFix(Timing["FloatingDuration"]);
            s.Append(character.transform.DOMoveXZ(XZposition, Timing["MoveDuration"], false).SetEase(Easing["MoveEasing"]));

            return s;
        }
    }
}
