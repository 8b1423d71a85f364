/*
 * Builds a ranged knife shot. A start effect and cast motion are queued at the current offset,
 * plus a groggy effect for knock-out triggers. After DiamondEffectStartTime, the range attack
 * motion toward the first target and a knife throw follow. The default range attack data's fire
 * timing and backstep settings decide when the throw is queued and how long the shot then waits,
 * and PostDelay is added last.
 */
using System.Collections.Generic;
using Melvezo;
using DG.Tweening;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Presentation;
using UnityEngine;
using EvtaRel.Duel;
using EvtaRel.Duel.Generic;
using EvtaRel.Duel.Phase.BattlePhase;
using EvtaRel.Data;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// TriggerEffect의 TriggerActionMessage 목록으로 연출되는 구조입니다.
    /// </summary>
    public class DiamondbackTriggerShot : TriggerShotBase
    {
        public DiamondbackTriggerShot(TriggerPresentationData trigger, Slot from, List<Slot> targets, int fromId, TriggerType type)
            : base(trigger)
        {
            var timings = Trigger.TriggerTiming;
            this.messages.Add(this.duration, new TriggerStartEffect { From = from, Trigger = Trigger, HitBlinkList = targets });

            ////상대 캐릭터 앞 다이아몬드 백 시전 모션 연출
            this.messages.Add(this.duration, new DiamondBackTriggerMessage { From = from, Trigger = Trigger });
            // Only a KnockOut trigger adds the groggy effect; other types skip it.
            if (type == TriggerType.KnockOut)
            {
                this.messages.Add(this.duration, new TriggerGroggyEffect { From = from, Trigger = Trigger });
            }
            
            this.duration += timings["DiamondEffectStartTime"];

            ///다이아몬드백 원거리 공격 모션
            var rangeAttackData = PresentationDataRepository.Data.DefaultCombatMotionData.RangeAttackData;
            // targets[0] is read here, so the target list must hold at least one slot.
            this.messages.Add(this.duration, new CharacterRangeAttackMessage { CardID = fromId, PresentationData = rangeAttackData, TargetPosition = targets[0].transform.position });

            //원거리 공격 결과에 따른 나이프 던지는 위치를 이미지 연출에서 옮김.
            var backstepDuration = rangeAttackData.Backstep.UseBackstep ? rangeAttackData.Backstep.BackstepDuration : 0f;
            // With immediate fire, the knife is queued right after the backstep, and the wait is
            // the larger of the knife spread and the fire-plus-return motion.
            if (rangeAttackData.Advance.FireTiming == RangeAttackFireTiming.Immediate)
            {
                this.duration += backstepDuration;
                this.messages.Add(this.duration, new ThrowKnifeMessage { From = from, Targets = targets, Trigger = Trigger });
                var backstep = 0.1f + timings.GetOrDefault("EachTargetDelay", 0f) * targets.Count; //공격타이밍 즉시인경우 duration은 backstep을 고려하지 않음.
                var move = rangeAttackData.Advance.FireActionDuration + rangeAttackData.Return.ReturnDuration;
                // Example: EachTargetDelay 0.2 with 3 targets gives 0.7, and fire 0.4 plus return
                // 0.5 gives 0.9, so 0.9 is added.
                this.duration += Mathf.Max(backstep, move);
            }
            else
            {
                // Otherwise the knife waits until the fire action has also played, then the larger
                // of the knife spread and the return time is added.
                this.duration += backstepDuration;
                this.duration += rangeAttackData.Advance.FireActionDuration;
                this.messages.Add(this.duration, new ThrowKnifeMessage { From = from, Targets = targets, Trigger = Trigger });
                var move = 0.1f + timings.GetOrDefault("EachTargetDelay", 0f) * targets.Count;
                var backstep = rangeAttackData.Return.ReturnDuration;
                this.duration += Mathf.Max(move, backstep);
            }

            this.duration += timings["PostDelay"];
        }
    }
}
