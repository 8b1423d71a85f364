/*
 * Moves a character with a floating motion. It hit-blinks the source, plays a speedline prefab at
 * SpeedlineStartTime and a sound prefab at SoundStartTime, then after FloatingStartTime queues
 * MoveCharacterMessage with FloatingMoveAction. The prefab timings are absolute, while the move
 * follows the running time.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class VultureMoveCharacterShot : FloatingMoveCharacterShotBase
    {
        public VultureMoveCharacterShot(MoveCharacter exec, Duel duel, Slot from, Slot target) : base("VultureMove")
        {
            ClientMV.Presentation.TriggerMessage.PlayBlink(messages, duration, Trigger, from, null, TargetBlinkType.Hit);

            ClientMV.Presentation.TriggerMessage.PlayPrefab(messages,Timing["SpeedlineStartTime"],from.Character, Trigger.TriggerPrefab["Speedline"]
            , obj =>
            {
                // Slot positions are read when this callback is invoked, not when the shot is
                // built. The speedline is then rotated to point from the source slot to the target
                // slot.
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
                MoveAction = new System.Func<Character, UnityEngine.Vector3, DG.Tweening.Tween>(FloatingMoveAction),


            });
            // Float, hold, move and return timings all extend the running time before the battle
            // log, which is created only when the execution is messaging.
            duration = duration + Timing["FloatingDuration"] + Timing["FloatingHoldDelay"];

            duration = duration + Timing["MoveDuration"] + Timing["ReturnDuration"];

            if (exec.IsMessaging)
            {
                CreateBattleLogMessage(duel, exec.CardID, exec.GetResourceCount);
            }
        }
    }
}
