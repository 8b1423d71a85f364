/*
 * Moves a character with a floating motion. The start effect and VisionMoveTriggerMessage, with
 * the intermediate and target slots, play at once. After MoveStartTime, MoveCharacterMessage runs
 * FloatingMoveAction, and a battle log is created only when the execution is messaging.
 */
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV.DuelScene
{
    public class VisionMoveCharacterShot : FloatingMoveCharacterShotBase
    {
        public VisionMoveCharacterShot(MoveCharacter exec, Duel duel, Slot from, Slot targetSlot, Slot interSlot) : base("VisionMove")
        {

            messages.Add(duration, new TriggerStartEffect() { From = from, Trigger = Trigger });
            messages.Add(duration, new VisionMoveTriggerMessage() { From = from, Trigger = Trigger, InterSlot = interSlot, TargetSlot = targetSlot });
            duration = duration + Timing["MoveStartTime"];


            messages.Add(duration, new MoveCharacterMessage()
            {
                CardID = exec.CardID, StartSlotEnum = exec.StartSlotEnum
            ,
                TargetSlotEnum = exec.TargetSlotEnum
            ,
                MoveAction = new System.Func<Character, UnityEngine.Vector3, DG.Tweening.Tween>(FloatingMoveAction)
            });
            // The float, hold, move and return timings all extend the shot. For example, 0.4 + 0.2
            // + 0.5 + 0.3 adds 1.4 after the move message.
            duration = duration + Timing["FloatingDuration"] + Timing["FloatingHoldDelay"];



            duration = duration + Timing["MoveDuration"] + Timing["ReturnDuration"];

            if (exec.IsMessaging)
            {
                CreateBattleLogMessage(duel, exec.CardID, exec.GetResourceCount);
            }


        }
    }
}
