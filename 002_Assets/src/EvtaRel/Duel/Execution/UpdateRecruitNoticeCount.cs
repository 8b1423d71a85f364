/*
 * Narrows the base notice update: it never locks a slot. At a count of 0 it only lifts the recruit
 * lock and removes the slot condition, leaving the move lock and all wave state as they are.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class UpdateRecruitNoticeCount : UpdateNoticeCount
    {
        [JsonConstructor]
        public UpdateRecruitNoticeCount(PlayerNo playerNo, SlotEnum slotEnum, int conditionID, int noticeCount, CardDesc card) : base(playerNo, slotEnum, conditionID, noticeCount, card)
        {

        }

        public override void Execute(Duel duel)
        {
            if (NoticeCount == 0)
            {
                var slot = duel.Battlefield.GetSlot(SlotEnum);
                slot.Flags.Remove(SlotFlag.DisableRecruit);
                slot.RemoveSlotCondition(ConditionID);
            }
        }
    }
}
