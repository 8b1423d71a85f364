/*
 * Updates the notice state of a battlefield slot tied to a condition id. When a card is attached,
 * the slot is locked against recruiting and moving in, and the condition id is tracked on the
 * current wave. When the notice count reaches 0, those locks and the slot condition are removed
 * and the id is dropped from the wave. For a notice from the other side, the wave also records a
 * notice recruit turn and the slot.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Melvezo;

namespace EvtaRel.Duel.Execution
{
    class UpdateNoticeCount : ExecutionBase
    {
        [JsonProperty]
        public readonly SlotEnum SlotEnum;

        [JsonProperty]
        public readonly int ConditionID;

        [JsonProperty]
        public readonly int NoticeCount;

        [JsonProperty]
        public readonly CardDesc Card;

        [JsonProperty]
        public readonly PlayerNo PlayerNo;
        
        [JsonProperty]
        public readonly RecruitOption Option;

        [JsonConstructor]
        public UpdateNoticeCount(PlayerNo playerNo_, SlotEnum slotEnum_, int conditionID_, int noticeCount_, CardDesc card_ = null, RecruitOption option_ = null)
        {
            PlayerNo = playerNo_;
            SlotEnum = slotEnum_;
            ConditionID = conditionID_;
            NoticeCount = noticeCount_;
            Card = card_;
            Option = option_;
        }

        public override void Execute(Duel duel)
        {
            // Both blocks can run in one call. A card with a count of 0 adds the flags and then
            // removes them again.
            if (Card != null)
            {
                var slot = duel.Battlefield.GetSlot(SlotEnum);
                slot.Flags.AddIfNotExist(SlotFlag.DisableRecruit);
                slot.Flags.AddIfNotExist(SlotFlag.DisableMoveTo);
                if (duel.Wave != null)
                    duel.Wave.SlotConditionID.AddIfNotExist(ConditionID);
            }

            if (NoticeCount == 0)
            {
                var slot = duel.Battlefield.GetSlot(SlotEnum);
                slot.Flags.Remove(SlotFlag.DisableRecruit);
                slot.Flags.Remove(SlotFlag.DisableMoveTo);
                slot.RemoveSlotCondition(ConditionID);
                if (duel.Wave != null)
                {
                    if (PlayerNo != duel.MyPlayerNo) // 내 편이 깐 거면 턴이 바뀌더라도 유지한다.
                    {
                        duel.Wave.IsNoticeRecruitTurn = true;
                        duel.Wave.NoticeSlotSet.AddIfNotExist(SlotEnum);
                    }

                    duel.Wave.SlotConditionID.Remove(ConditionID);
                }
            }
        }
    }
}
