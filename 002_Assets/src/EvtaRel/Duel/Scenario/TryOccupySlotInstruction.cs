/*
 * Scenario instructions that turn a scripted step into duel actions. Each Process first calls the
 * base Process and returns its actions if there are any; only an empty list lets the subclass
 * build its own. TryOccupySlotInstruction aims at the first slot in SlotList. If that slot is
 * empty it recruits a character there. If an opposing character holds it, it moves in a
 * neighbouring character of PlayerNo whose attack can KO the occupant. UseActionCardInstruction
 * plays the first card in hand whose data name matches Name. WhenActionsAvailableInstruction adds
 * the precondition that every listed action validates.
 */
using System.Collections.Generic;
using EvtaRel.Duel;
using Newtonsoft.Json;
using System;
using EvtaRel.Duel.Action;

namespace EvtaRel.Duel.Scenario
{
    /// <summary>
    /// 진형 전투 용 : 슬롯 차지하기
    /// </summary>
    public class TryOccupySlotInstruction : Instruction
    {
        [JsonProperty]
        public List<SlotEnum> SlotList { get; set; }
        [JsonProperty]
        public string Name { get; set; }
        [JsonProperty]
        public int Notice { get; set; }
        [JsonProperty]
        public RecruitOption Option { get; set; }
        [JsonProperty]
        public bool[] Flags { get; set; }


        public TryOccupySlotInstruction() { }

        public TryOccupySlotInstruction(Wave.Number waveNumber, int waveTurn, PlayerNo playerNo, Phase phase)
            : base(waveNumber, waveTurn, playerNo, phase) { }

        public override bool Validate(EvtaRel.Duel.Duel duel)
        {
            // Only the count is checked. Process reads only SlotList[0].
            if (SlotList.Count <= 0)
                return false;
            return true;
        }

        // TryOccupySlotInstructinon은 기본적으로 Character를 소환합니다
        // 만약 해당 슬롯에 PlayerO의 적 캐릭터가 있다면, 공격 시뮬레이션 한뒤 기본캐릭터 소환 여부를 결정합니다.
        public override List<IDuelAction> Process(EvtaRel.Duel.Duel duel)
        {
            List<IDuelAction> actions = base.Process(duel);

            // Actions from the base take priority; the slot logic runs only when the base produced
            // none.
            if (actions.Count > 0)
                return actions;

            Battlefield battlefield = duel.Battlefield;
            // Only the first listed slot is used; any further entries are ignored.
            SlotEnum slotEnum = SlotList[0];
            Slot targetSlot = battlefield.GetSlot(slotEnum);
            Character targetCharacter = targetSlot.GetCharacter();
            if (targetCharacter == null)
            {
                // With no Name, the wave deck data supplies the character name and option.
                // Otherwise the instruction's own Name and Option are used. The remaining
                // arguments are passed as they stand.
                if (string.IsNullOrEmpty(Name))
                {
                    WaveDeckData deckData = duel.Wave.GetWaveDeckData();
                    actions.Add(new DuelActionRecruitCharacterScript(PlayerNo, slotEnum, deckData.Name, true, deckData.Option, true, 1));
                }
                else
                {
                    actions.Add(new DuelActionRecruitCharacterScript(PlayerNo, slotEnum, Name, true, Option, true, 1));
                }

                return actions;
            }

            // If the occupant belongs to PlayerNo itself, neither branch applies and an empty list
            // is returned.
            if (targetCharacter.GetController() == PlayerNo.GetOppositePlayerNo())
            {
                // 타겟 슬롯의 캐릭터와 공격 시뮬레이션을 해서
                // 타겟 슬롯의 캐릭터를 KO시킬 수 있는 캐릭터가 있다면
                // 그 캐릭터를 targetSlot으로 이동시킨다.
                Dictionary<SlotEnum, Slot> allSlots = battlefield.GetSlots();
                // Slots are checked in the dictionary's enumeration order. The first neighbour
                // that qualifies is chosen, and the loop returns at once.
                foreach (var sourceSlot in allSlots.Values)
                {
                    if (!Slot.IsNeighborSlot(sourceSlot, targetSlot)) continue;

                    Character sourceCharacter = sourceSlot.GetCharacter();
                    if (sourceCharacter == null) continue;
                    if (sourceCharacter.GetController() != PlayerNo) continue;

                    // 타겟 슬롯의 적 캐릭터
                    Character opponentCharacter = targetSlot.GetCharacter();
                    // An attack equal to the HP is enough: attack 5 against HP 5 qualifies, while
                    // attack 4 does not.
                    if (sourceCharacter.GetAttack(duel) >= opponentCharacter.GetHp())
                    {
                        actions.Add(new DuelActionMoveCharacter(PlayerNo, sourceSlot.SlotEnum, slotEnum));
                        return actions;
                    }
                }
            }

            // Empty when no neighbour of PlayerNo can KO the occupant.
            return actions;
        }
    }

    public class UseActionCardInstruction : Instruction
    {
        [JsonProperty]
        public List<SlotEnum> SlotList { get; set; }

        [JsonProperty]
        public string Name { get; set; }

        public UseActionCardInstruction()
        {
        }

        public override bool Validate(EvtaRel.Duel.Duel duel)
        {
            // Only Name is required. SlotList may be null, which selects the untargeted branch in
            // Process.
            if (string.IsNullOrEmpty(Name))
                return false;
            return true;
        }

        public override List<IDuelAction> Process(EvtaRel.Duel.Duel duel)
        {
            List<IDuelAction> actions = base.Process(duel);
            if (actions.Count > 0)
                return actions;

            // The hand is scanned in order. A matching card that yields no action lets the scan
            // continue to the next card.
            foreach (CardDesc cardDesc in duel.GetPlayer(PlayerNo).GetHand().GetCardList())
            {
                EvtaRel.Data.CardData cardData = duel.CardFactory.GetCardData(cardDesc);
                if (Name == cardData.name)
                {
                    // 슬롯을 지정해야 하는 경우
                    if (SlotList != null)
                    {
                        Slot slot = duel.Battlefield.GetSlot(SlotList[0]);
                        // A trial action is built and validated, and an identical new one is
                        // added. It is used only if the chosen slot belongs to the opposite
                        // player.
                        DuelActionUseActionCard actionUseActionCard = new DuelActionUseActionCard(PlayerNo, cardDesc.CardId, slot.SlotEnum);
                        if (slot.PlayerNo == PlayerNo.GetOppositePlayerNo() && actionUseActionCard.Validate(duel))
                        {
                            actions.Add(new DuelActionUseActionCard(PlayerNo, cardDesc.CardId, slot.SlotEnum));
                            return actions;
                        }
                    }
                    // 슬롯을 지정할 필요가 없는 경우
                    else
                    {
                        // Targets the first opposing character slot without calling Validate. If
                        // the opponent has no characters, nothing is added for this card.
                        List<Slot> opponentCharacterSlots = duel.Battlefield.GetCharacterSlots(PlayerNo.GetOppositePlayerNo());
                        foreach (var slot in opponentCharacterSlots)
                        {
                            actions.Add(new DuelActionUseActionCard(PlayerNo, cardDesc.CardId, slot.SlotEnum));
                            return actions;
                        }
                    }
                }
            }
            // Empty when no matching card produced an action.
            return actions;
        }
    }

    /// <summary>
    /// DuelActionList의 내용이 Validate 조건을 만족한다면, Instruction 발동조건대로 동작 시킨다. 전체 발동조건 Validate 검사를 PreCheck Pass
    /// 각각의 DuelActionList Validate 조건을 만족하지 못하면, Instruction 동작이 안된다
    /// </summary>
    class WhenActionsAvailableInstruction : Instruction
    {
        /// <summary>
        /// Any action that fails Validate makes the whole check false before the base conditions
        /// run. An empty Actions list defers entirely to the base.
        /// </summary>
        public override bool CheckConditions(Duel duel)
        {
            foreach (IDuelAction action in Actions)
            {
                if (!action.Validate(duel))
                    return false;
            }
            return base.CheckConditions(duel);
        }
    }
}
