/*
 * Debug action that scatters up to lootCount loot conditions over randomly chosen, distinct slots.
 * It first collects every slot with no character, no lock and no existing LootCondition. It then
 * draws from that list without repetition and sets one LootCondition on each chosen slot.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class DropLootScript : DuelActionBase
    {
        [JsonProperty] private readonly string lootId;
        [JsonProperty] private readonly int lootCount;

        public DropLootScript(PlayerNo playerNo, string lootId_, int lootCount_) : base(playerNo)
        {
            lootId = lootId_;
            lootCount = lootCount_;
        }

        public override bool Validate(Duel duel)
        {
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var ret = new List<IExecution>();
            
            var candidateSlotEnumList = new List<SlotEnum>();
            duel.Battlefield.ForEachSlot(slot =>
            {
                // Candidates are gathered once from the current board, so repeats within this
                // action are prevented by the swap step below, not by this check.
                if (slot.GetCharacter() == null && !slot.IsLocked() && slot.FindCondition<LootCondition>() == null)
                {
                    candidateSlotEnumList.Add(slot.SlotEnum);
                }
            });

            var remain = candidateSlotEnumList.Count;
            for (var i = 0; i < this.lootCount; i++)
            {
                // Stops early when candidates run out; for example, lootCount 5 with 3 candidates
                // places 3.
                if (remain < 1) break;
                // Each loot gets a fresh condition id and the acting player's leader id.
                var lootCondition = new LootCondition(Duel.GetLeaderId(playerNo), duel.GetNextConditionId(), this.lootId, 1);
                // Picks only from the first remain entries, then swaps the pick into position
                // remain-1 and shrinks remain. For example, [A,B,C] picking index 0 becomes
                // [C,B,A] with remain 2, so A cannot be picked again.
                var index = Melvezo.RandomEx.Random.Next(remain);
                var slotEnum = candidateSlotEnumList[index];
                var v = candidateSlotEnumList[index];
                candidateSlotEnumList[index] = candidateSlotEnumList[remain - 1];
                candidateSlotEnumList[remain - 1] = v;
                remain--;
                ret.AddRange(SlotConditionFactory.CreateSetSlotConditionExecution(duel, slotEnum, lootCondition));
            }

            return ret;
        }
    }
}
