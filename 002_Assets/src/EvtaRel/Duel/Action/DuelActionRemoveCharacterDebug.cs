/*
 * Debug action that removes the character in one battlefield slot. Validate passes only when the
 * duel allows debug use and the slot holds a character. Process then either zeroes that
 * character's HP and records a Trigger attacked result, or returns DuelCalculator's regular
 * removal executions.
 */
using EvtaRel.Duel.Execution;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    /// <summary>
    /// 디버그: 슬롯의 캐릭터를 없앤다 (디버그를 쓸 수 있는 듀얼에서만). isTrigger 면 트리거 피해로 쓰러뜨린다.
    /// </summary>
    public class DuelActionRemoveCharacterDebug : DuelActionBase
    {
        /// <summary>
        /// JsonProperty lets Json.NET serialize these private readonly fields along with the
        /// action.
        /// </summary>
        [JsonProperty] private readonly SlotEnum slotEnum;
        [JsonProperty] private readonly bool isTrigger;

        public DuelActionRemoveCharacterDebug(PlayerNo playerNo, SlotEnum slotEnum, bool isTrigger = false) : base(playerNo)
        {
            this.slotEnum = slotEnum;
            this.isTrigger = isTrigger;
        }

        public override bool Validate(Duel duel)
        {
            if (!duel.IsDebugUsable)
            {
                return false;
            }

            return duel.Battlefield.GetSlot(slotEnum).GetCharacter() != null;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            // This relies on Validate having passed, so the slot is assumed to hold a character
            // here.
            Character character = duel.Battlefield.GetSlot(slotEnum).GetCharacter();
            if (isTrigger)
            {
                var attackedResult = new CharacterAttackedResult(AttackedType.Trigger, null, 99999, false);
                // The trigger branch skips the regular removal executions and records the attacked
                // result as coming from the acting player.
                executions.Add(new SetCharacterHp(character.CardId, 0, 0, false, false));
                executions.Add(new SetCharacterAttackedResult(character.CardId, attackedResult, playerNo));
            }
            else
            {
                executions.AddRange(DuelCalculator.CreateRemoveCharacterExecutions(duel, character, playerNo, AttackedType.None));
            }

            return executions;
        }
    }
}
