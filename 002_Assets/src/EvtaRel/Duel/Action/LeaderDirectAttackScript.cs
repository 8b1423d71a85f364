/*
 * Debug action that gathers the acting player's characters with a positive Turn and emits
 * SendDirectLeaderAttackTargetSlotEnums with their slots. It then appends DuelCalculator's leader
 * direct attack executions for those cards at the given percent.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{

    public class LeaderDirectAttackScript : DuelActionBase
    {
        [JsonProperty] private readonly int percent;

        public LeaderDirectAttackScript(PlayerNo playerNo, int percent) : base(playerNo)
        {
            this.percent = percent;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();


            var cardIdList = new List<int>();
            var slotEnumList = new List<SlotEnum>();
            var slots = duel.Battlefield.GetCharacterSlots(this.playerNo);
            foreach (var slot in slots)
            {
                var character = slot.GetCharacter();
                // Characters with Turn 0 or less are left out; for example, Turn 0 is skipped and
                // Turn 1 is kept.
                if (character.Turn <= 0) continue;
                
                cardIdList.Add(character.CardId);
                // The two lists are filled together, so index i in each refers to the same
                // character.
                slotEnumList.Add(slot.SlotEnum);
            }

            // The slot execution is left out when nothing qualifies, but the calculator is still
            // called, with an empty card list.
            if (slotEnumList.Count > 0)
            {
                ret.Add(new SendDirectLeaderAttackTargetSlotEnums(this.playerNo, slotEnumList));
            }


            var ex = DuelCalculator.CreateLeaderDirectAttackExecutions(duel, this.playerNo, cardIdList, this.percent);
            ret.AddRange(ex);

            return (ret);
        }
    }
}
