/*
 * Condition that is true when some line through the target slot has an opponent character in the
 * target, one of this player's characters before it and another after it in line order, and some
 * other character adjacent to the target. It uses the same three-stage scan as
 * IsEmptySlotBetweenMyCharacter but skips empty slots outright, so only occupied slots can advance
 * the stages.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Scenario.Condition
{
    public class IsOppenentBetweenMyCharacter : ICondition
    {
        [JsonProperty]
        public PlayerNo PlayerNo;

        [JsonProperty]
        public SlotEnum SlotEnum;

        public IsOppenentBetweenMyCharacter()
        {
        }

        public bool Check(Duel duel)
        {
            // The target slot chooses which lines are scanned.
            List<List<Slot>> lines = duel.Battlefield.GetAllLines(SlotEnum);

            foreach(var line in lines)
            {
                bool bBefore = false;
                bool bTarget = false;
                bool bAfter = false;
                // These are only compared after both bBefore and bAfter are true, so the defaults
                // never take effect.
                SlotEnum before = SlotEnum.Slot1;
                SlotEnum after = SlotEnum.Slot12;

                foreach (var slot in line)
                {
                    Character character = slot.GetCharacter();
                    // Empty slots are skipped before any stage runs, so an empty target can never
                    // set bTarget and gaps in the line are ignored.
                    if (character == null) continue;

                    PlayerNo currentPlayer = character.GetController();
                    // Stage one: the first of this player's characters in the line becomes before.
                    if(bBefore == false)
                    {
                        if (currentPlayer == PlayerNo)
                        {
                            // 내 캐릭터만 찾는다.
                            // 이 조건이 지나가면 자신의 슬롯이므로, 다시는 선택하지 않는다.
                            before = slot.SlotEnum;
                            bBefore = true;
                        }
                        continue;
                    }
                    else if(bTarget == false && SlotEnum == slot.SlotEnum)
                    {
                        // 타겟이 상대꺼가 맞다면
                        if (currentPlayer == PlayerNo.GetOppositePlayerNo())
                        {
                            // The target counts only when its controller is the opposite of
                            // PlayerNo. An own character there leaves bTarget false, and stage
                            // three requires bTarget.
                            bTarget = true;
                        }
                        continue;
                    }
                    else if(bTarget == true && bAfter == false)
                    {
                        // 뒤에 내 캐릭터가 있는지 찾는다.
                        if (currentPlayer == PlayerNo)
                        {
                            // Stage three takes the first of this player's characters after the
                            // target. Opponent characters in between do not stop the search.
                            after = slot.SlotEnum;
                            bAfter = true;
                        }
                    }
                    // This check repeats on the completing slot and on every later occupied slot
                    // of the line.
                    if(bBefore == true)
                    {
                        if(bTarget == true)
                        {
                            if(bAfter == true)
                            {
                                // 대상의 주변에 뿜힌애가 있는지 확인한다.
                                List<Slot> charSlots = duel.Battlefield.GetCharacterSlots();
                                foreach (var slotObj in charSlots)
                                {
                                    if (slotObj.SlotEnum == SlotEnum || slotObj.SlotEnum == before || slotObj.SlotEnum == after)
                                    {
                                        continue;
                                    }

                                    if (SlotEnumExtMethod.IsNeighbor(SlotEnum, slotObj.SlotEnum))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // False when no line produced the full pattern together with a neighbor.
            return false;
        }
    }
}
