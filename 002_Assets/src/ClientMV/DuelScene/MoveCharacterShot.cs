/*
 * Builds timed presentation shots that move a character between slots. Each constructor schedules
 * messages on the inherited timeline at the running duration and advances duration by how long
 * each stage takes. A battle log entry is added only when messaging is requested. The floating
 * variants share FloatingMoveAction, a DOTween sequence that rises, moves horizontally and comes
 * back down; the derived constructors add its length to duration. Other shots first schedule
 * effects read from named trigger presentation data, and some attach a MoveAction delegate that
 * supplies the tween used for the move.
 */
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using ClientMV.Data;
using ClientMV.Presentation;
using DG.Tweening;
using IxmeZa;
using UnityEngine;

namespace ClientMV.DuelScene
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// Message 몇개를 합쳐놓은 Shot클래스
    /// 씬 하나 만들때마다 클래스 하나 만들어서 MessageQueue와 Duration을 정리해둠
    /// </summary>
    public class MoveCharacterShot : MoveCharacterShotBase
    {
        public MoveCharacterShot(EvtaRel.Duel.Duel duel, int cardID, SlotEnum startSlotEnum, SlotEnum targetSlotEnum, bool isMessaging, int getResourceCount)
        {
            // The move is scheduled at the current duration, then duration advances by the shared
            // swap duration so anything after it starts later. The battle log is created only
            // after that advance.
            messages.Add(duration, new MoveCharacterMessage { CardID = cardID, StartSlotEnum = startSlotEnum, TargetSlotEnum = targetSlotEnum });
            duration += PresentationDataRepository.Data.Character.CharacterSwapDuration;

            if (isMessaging)
            {
                CreateBattleLogMessage(duel, cardID, getResourceCount);
            }
        }
    }

    /// <summary>
    /// 처치 이동(MoveCharacter) 처리를 위한 shot
    /// </summary>
    public class EliminationMoveCharacterShot : MoveCharacterShotBase
    {
        public EliminationMoveCharacterShot(EvtaRel.Duel.Duel duel, int cardID, SlotEnum startSlotEnum, SlotEnum targetSlotEnum, bool isMessaging, int getResourceCount)
        {
            messages.Add(duration, new MoveCharacterMessage { CardID = cardID, StartSlotEnum = startSlotEnum, TargetSlotEnum = targetSlotEnum });
            // Elimination moves add a fixed 0.2 seconds instead of the configured swap duration.
            duration += 0.2f;

            if (isMessaging)
            {
                CreateBattleLogMessage(duel, cardID, getResourceCount);
            }
        }
    }

    /// <summary>
    /// 둥실 이동 시전
    /// </summary>
    public class FloatingMoveCharacterShotBase : MoveCharacterShotBase
    {
        /// <summary>
        /// These tables come from the trigger data named in the constructor. FloatingMoveAction
        /// reads them by fixed keys, so a missing key throws KeyNotFoundException when the tween is
        /// built.
        /// </summary>
        protected Dictionary<string, float> Timing;
        protected Dictionary<string, Ease> Easing;
        protected TriggerPresentationData Trigger;

        public FloatingMoveCharacterShotBase(string presName)
        {
            Trigger = CardDataRepository.GetTriggerPresentationData(presName);
            Timing = Trigger.TriggerTiming;
            Easing = Trigger.TriggerEasing;
        }

        /// <summary>
        /// Bounces the character up, then waits out the bounce and the hold, moves it horizontally
        /// to the slot position, and bounces it back with the distance negated. Its length comes
        /// only from the intervals and the move: FloatingDuration + FloatingHoldDelay +
        /// MoveDuration + ReturnDuration, e.g. 0.3 + 0.2 + 0.5 + 0.3 = 1.3 seconds. The derived
        /// shots add this same sum to duration.
        /// </summary>
        public Tween FloatingMoveAction(Character character, Vector3 position)
        {
            Sequence seq = DOTween.Sequence();
            // Only x and z go to DOMoveXZ, so the y of position is dropped and height is left to
            // the BounceUp calls.
            Vector2 pos = new Vector2(position.x, position.z);

            seq.AppendCallbackFix(() => character.BounceUp(Timing["FloatingDuration"], Timing["FloatingDistance"], Easing["FloatingEase"]));
            seq.AppendIntervalFix(Timing["FloatingDuration"] + Timing["FloatingHoldDelay"]);

            seq.Append(character.transform
                .DOMoveXZ(pos, Timing["MoveDuration"])
                .SetEase(Easing["MoveEasing"])
                );

            seq.AppendCallbackFix(() => character.BounceUp(Timing["ReturnDuration"], -Timing["FloatingDistance"], Easing["ReturnEase"]));
            seq.AppendIntervalFix(Timing["ReturnDuration"]);
            return seq;
        }
    }

    /// <summary>
    /// 아이올로스 스매싱(AirElemental_Zazel) 발동 시전
    /// </summary>
    public class VisionMoveCharacterShot : FloatingMoveCharacterShotBase
    {
        public VisionMoveCharacterShot(MoveCharacter exec, EvtaRel.Duel.Duel duel, Slot from, Slot targetSlot, Slot interSlot) : base("VisionMove")
        {
            // The start effect and the trigger message share the start time, while the move waits
            // for MoveStartTime.
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = Trigger });
            messages.Add(duration, new VisionMoveTriggerMessage { From = from, Trigger = Trigger, InterSlot = interSlot, TargetSlot = targetSlot });

            duration += Timing["MoveStartTime"];
            messages.Add(duration,
                new MoveCharacterMessage
                {
                    CardID = exec.CardID,
                    StartSlotEnum = exec.StartSlotEnum,
                    TargetSlotEnum = exec.TargetSlotEnum,
                    MoveAction = FloatingMoveAction
                });
            // These two additions must equal the length of FloatingMoveAction so the shot does not
            // end before the character lands. Changing the sequence means changing them too.
            duration += Timing["FloatingDuration"] + Timing["FloatingHoldDelay"];
            duration += Timing["MoveDuration"] + Timing["ReturnDuration"];

            if (exec.IsMessaging)
            {
                CreateBattleLogMessage(duel, exec.CardID, exec.GetResourceCount);
            }
        }
    }

    /// <summary>
    /// 벌처 비상(Vulture_Henrik) 발동 시전 
    /// </summary>
    public class VultureMoveCharacterShot : FloatingMoveCharacterShotBase
    {
        public VultureMoveCharacterShot(MoveCharacter exec, EvtaRel.Duel.Duel duel, Slot from, Slot target) : base("VultureMove")
        {
            // 빡 이펙트
            TriggerMessage.PlayBlink(messages, duration, Trigger, from, null, TargetBlinkType.Hit);

            // 스피드라인(대상->출발)
            TriggerMessage.PlayPrefab(messages, Timing["SpeedlineStartTime"], from.Character, Trigger.TriggerPrefab["Speedline"],
                (obj) =>
                {
                    // The positions are read when the callback is invoked, not when the shot is
                    // built. The effect is aimed from the starting slot toward the target slot.
                    Vector3 start = from.transform.position;
                    Vector3 end = target.transform.position;
                    EffectRotationHelper helper = obj.GetComponent<EffectRotationHelper>();
                    helper.Process(start, end);
                });

            // The sound prefab has its own configured start time, independent of the speedline.
            TriggerMessage.PlayPrefab(messages, Timing["SoundStartTime"], from.Character, Trigger.TriggerPrefab["SpeedSound"], null);


            // The effects above are placed at raw timing values. The move instead goes at duration
            // plus FloatingStartTime.
            duration += Timing["FloatingStartTime"];
            messages.Add(duration, new MoveCharacterMessage { CardID = exec.CardID, StartSlotEnum = exec.StartSlotEnum, TargetSlotEnum = exec.TargetSlotEnum, MoveAction = FloatingMoveAction });

            // Same total as the floating sequence length, so the shot ends when the return wait
            // does.
            duration += Timing["FloatingDuration"] + Timing["FloatingHoldDelay"];
            duration += Timing["MoveDuration"] + Timing["ReturnDuration"];

            if (exec.IsMessaging)
            {
                CreateBattleLogMessage(duel, exec.CardID, exec.GetResourceCount);
            }
        }
    }

    /// <summary>
    /// 알렉세이 대화 이벤트 시전
    /// </summary>
    public class RhinoMoveCharacterShot : MoveCharacterShotBase
    {
        public RhinoMoveCharacterShot(MoveCharacter exec, EvtaRel.Duel.Duel duel, Slot from, Slot target)
        {
            // This shot loads its trigger data by name here rather than through a base
            // constructor.
            TriggerPresentationData trigger = CardDataRepository.GetTriggerPresentationData("RhinoAlekseiMikhailovichSytsevich_Remake");

            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });
            // MoveTargetPosition copies the target's world position at construction, since Vector3
            // is a value type, so later movement of that slot is not reflected.
            messages.Add(duration,
                new RhinoTriggerMessage_Remake()
                {
                    From = from,
                    Timing = trigger.TriggerTiming,
                    Prefab = trigger.TriggerPrefab,
                    MoveTargetPosition = target.transform.position
                });

            // The move is delayed by AttackStartTime, then duration grows by the swap duration.
            // For example, 0.8 + 0.4 = 1.2 seconds after the start.
            duration += trigger.TriggerTiming["AttackStartTime"];

            messages.Add(duration, new MoveCharacterMessage { CardID = exec.CardID, StartSlotEnum = exec.StartSlotEnum, TargetSlotEnum = exec.TargetSlotEnum });
            duration += PresentationDataRepository.Data.Character.CharacterSwapDuration;

            if (exec.IsMessaging)
            {
                CreateBattleLogMessage(duel, exec.CardID, exec.GetResourceCount);
            }
        }
    }

    /// <summary>
    /// Carries a start slot, an end position and a speedline prefab as plain data.
    /// </summary>
    public class PlaySpeedlineTriggerMessage : PresentationMessageBase
    {
        public Slot From;
        public Vector3 EndPos;
        public TriggerPrefab Speedline;

        public PlaySpeedlineTriggerMessage(Slot from, Vector3 endPos, TriggerPrefab speedline)
        {
            From = from;
            EndPos = endPos;
            Speedline = speedline;
        }
    }

    /// <summary>
    /// 버드히어로 이동 시전
    /// </summary>
    public class SpeedMoveCharacterShot : MoveCharacterShotBase
    {
        public SpeedMoveCharacterShot(MoveCharacter exec, EvtaRel.Duel.Duel duel, Slot from, Slot target)
        {
            TriggerPresentationData totalData = CardDataRepository.GetTriggerPresentationData("SpeedMoveCharacter");

            var timing = totalData.TriggerTiming;
            var prefab = totalData.TriggerPrefab;

            // 빡 이펙트
            TriggerMessage.PlayBlink(messages, duration, totalData, from, null, TargetBlinkType.Hit);

            // 스타트
            TriggerMessage.PlayPrefab(messages, timing["EffectStartTime"], from, prefab["Start"],
                (obj) =>
                {
                    MainTextureTargetContainer.Apply(obj, from.Character, "billboard"); // 캐릭터에서 texture 타겟 가져옴
                });

            // 스피드라인(주체->대상)
            TriggerMessage.PlayPrefab(messages, timing["SpeedlineStartTime"], from, prefab["Speedline"],
                (obj) =>
                {
                    // As in the vulture shot, the positions are read when the callback is invoked.
                    // Here the prefab is placed on the slot rather than on its character.
                    Vector3 start = from.transform.position;
                    Vector3 end = target.transform.position;
                    EffectRotationHelper helper = obj.GetComponent<EffectRotationHelper>();
                    helper.Process(start, end);
                });

            // The effects use raw timing values, while the move waits MoveStartTime from the
            // current duration and then adds the swap duration.
            duration += timing["MoveStartTime"];
            messages.Add(duration, new MoveCharacterMessage { CardID = exec.CardID, StartSlotEnum = exec.StartSlotEnum, TargetSlotEnum = exec.TargetSlotEnum });
            duration += PresentationDataRepository.Data.Character.CharacterSwapDuration;

            if (exec.IsMessaging)
            {
                CreateBattleLogMessage(duel, exec.CardID, exec.GetResourceCount);
            }
        }
    }

    public class MoveCharacterImmediatelyShot : MoveCharacterShotBase
    {
        public MoveCharacterImmediatelyShot(MoveCharacter exec, EvtaRel.Duel.Duel duel)
        {
            // Duration is never advanced, so this shot adds no time to the timeline.
            messages.Add(duration,
                new MoveCharacterMessage
                {
                    CardID = exec.CardID,
                    StartSlotEnum = exec.StartSlotEnum,
                    TargetSlotEnum = exec.TargetSlotEnum,
                    MoveAction = MoveImmediatelyAction,
                });

            if (exec.IsMessaging)
            {
                CreateBattleLogMessage(duel, exec.CardID, exec.GetResourceCount);
            }
        }

        /// <summary>
        /// The sequence holds only a callback that sets the position. With no interval it has zero
        /// length and snaps the character onto the slot.
        /// </summary>
        private Tween MoveImmediatelyAction(Character character, Vector3 position)
        {
            Sequence seq = DOTween.Sequence();

            seq.AppendCallbackFix(() => character.transform.position = position);

            return seq;
        }
    }

    public class MoveCharacterTriggerShot : MoveCharacterShotBase
    {
        /// <summary>
        /// Both values are stored before the message is created because MoveAction is a method
        /// group that reads them later, when the tween is requested.
        /// </summary>
        private float moveDuration;
        private Ease moveEase;

        public MoveCharacterTriggerShot(MoveCharacter exec, EvtaRel.Duel.Duel duel, float moveDuration, Ease moveEase)
        {
            this.moveDuration = moveDuration;
            this.moveEase = moveEase;

            // No time is added to duration here; the tween's own length comes from moveDuration.
            messages.Add(duration,
                new MoveCharacterMessage
                {
                    CardID = exec.CardID,
                    StartSlotEnum = exec.StartSlotEnum,
                    TargetSlotEnum = exec.TargetSlotEnum,
                    MoveAction = MoveAction
                });

            if (exec.IsMessaging)
            {
                CreateBattleLogMessage(duel, exec.CardID, exec.GetResourceCount);
            }
        }

        private Tween MoveAction(Character character, Vector3 position)
        {
            // Unlike the floating move, DOMove moves all three axes straight to the target.
            return character.transform.DOMove(position, moveDuration).SetEase(moveEase);
        }
    }
}
