/*
 * Builds a character-versus-character combat shot. A knockout trigger also queues a groggy effect
 * on the attacker, and the attack itself is delayed by AttackStartTime.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Presentation;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Melvezo;
using UnityEngine;

namespace ClientMV.DuelScene
{
    /// <summary>
    /// 캐릭터 전투+기절
    /// </summary>
    public class CharacterCombatToCharacterTriggerShot : CombatTriggerShotBase
    {
        public CharacterCombatToCharacterTriggerShot(TriggerPresentationData trigger
            , Slot from, List<Slot> targets, TriggerType triggerType) : base(trigger, from, targets, true)
        {
            //충돌 타입에 따른 액션
            if (triggerType == TriggerType.KnockOut)
                messages.Add(duration, new TriggerGroggyEffect { From = from, Trigger = trigger });

            // On a knockout the groggy effect is queued first, at the same time as this start
            // effect; other trigger types get only the start effect.
            messages.Add(duration, new TriggerStartEffect { From = from, Trigger = trigger });
            //쏘는 딜레이 추가
            this.duration += trigger.TriggerTiming["AttackStartTime"];
        }
        protected override CombatPresentationData GetCombatPresentationData()
        {
            // Selects character combat data, where the leader-targeted shots select leader data.
            return GetData(CombatDataType.Character);
        }
    }
}
