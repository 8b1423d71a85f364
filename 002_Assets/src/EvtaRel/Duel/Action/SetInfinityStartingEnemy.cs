/*
 * Places up to three enemy cards on the opponent's side of the battlefield at the start of a duel,
 * and only when the duel allows debug actions. Process works out the opponent from the duel's own
 * player, not from the playerNo given to the constructor. For each card with a name, it picks a
 * slot and builds a recruit action. Each recruit's executions go between two SetDuelFlag
 * executions: the first turns DisableEndPhase on and the second turns it off. Nothing is placed
 * here; the caller receives the ordered execution list.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Action
{
    public class SetInfinityStartingEnemy : DuelActionBase
    {
        /// <summary>
        /// Each card uses five fields with a shared suffix. A null or empty name skips that card. A
        /// null level becomes 1, a null slot takes the next random slot, and null HP or attack are
        /// passed into RecruitOption as they are.
        /// </summary>
        [JsonProperty]
        public readonly string StartingCardName1;
        [JsonProperty]
        public readonly int? StartingCardLevel1;
        [JsonProperty]
        public readonly int? StartingCardAtk1;
        [JsonProperty]
        public readonly int? StartingCardHp1;
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public readonly SlotEnum? StartingCardSlot1;
        [JsonProperty]
        public readonly string StartingCardName2;
        [JsonProperty]
        public readonly int? StartingCardLevel2;
        [JsonProperty]
        public readonly int? StartingCardAtk2;
        [JsonProperty]
        public readonly int? StartingCardHp2;
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public readonly SlotEnum? StartingCardSlot2;
        [JsonProperty]
        public readonly string StartingCardName3;
        [JsonProperty]
        public readonly int? StartingCardLevel3;
        [JsonProperty]
        public readonly int? StartingCardAtk3;
        [JsonProperty]
        public readonly int? StartingCardHp3;
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public readonly SlotEnum? StartingCardSlot3;

        /// <summary>
        /// Copies the arguments into the readonly fields unchanged; no card group is checked here.
        /// </summary>
        public SetInfinityStartingEnemy(PlayerNo playerNo,
            string cardName1, int? cardLevel1, int? cardAtk1, int? cardHp1, SlotEnum? cardSlot1,
            string cardName2, int? cardLevel2, int? cardAtk2, int? cardHp2, SlotEnum? cardSlot2,
            string cardName3, int? cardLevel3, int? cardAtk3, int? cardHp3, SlotEnum? cardSlot3)
            : base(playerNo)
        {
            StartingCardName1 = cardName1;
            StartingCardLevel1 = cardLevel1;
            StartingCardAtk1 = cardAtk1;
            StartingCardHp1 = cardHp1;
            StartingCardSlot1 = cardSlot1;
            StartingCardName2 = cardName2;
            StartingCardLevel2 = cardLevel2;
            StartingCardAtk2 = cardAtk2;
            StartingCardHp2 = cardHp2;
            StartingCardSlot2 = cardSlot2;
            StartingCardName3 = cardName3;
            StartingCardLevel3 = cardLevel3;
            StartingCardAtk3 = cardAtk3;
            StartingCardHp3 = cardHp3;
            StartingCardSlot3 = cardSlot3;
        }

        public override bool Validate(Duel duel)
        {
            // Validate returns only the debug flag, so this action is refused in any duel where
            // debug actions are not usable.
            return duel.IsDebugUsable;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            PlayerNo myPlayerNo = duel.MyPlayerNo;
            // Cards are always recruited for the opposite of duel.MyPlayerNo, whatever player the
            // action was built with.
            PlayerNo opPlayerNo = myPlayerNo.GetOppositePlayerNo();
            Battlefield battlefield = duel.Battlefield;
            // The shuffled slots are queued once and shared by all three cards, so each card
            // without an explicit slot takes a different slot from the queue, in card order.
            Queue<SlotEnum> slots = new Queue<SlotEnum>(battlefield.GetShuffledSlotEnumList());

            // ターンエンドフェイズを不可視にする
            executions.Add(new SetDuelFlag(DuelFlag.DisableEndPhase, true));

            // カード1を配置
            if (!string.IsNullOrEmpty(StartingCardName1))
            {
                // The queue is dequeued only when no slot is given, so a card with a fixed slot
                // leaves the random slots for the cards after it.
                var slot = StartingCardSlot1 ?? slots.Dequeue();
                // Each recruit checks the enemy area, uses cost and is a quick recruit. A null
                // level defaults to 1, so a null StartingCardLevel1 recruits at level 1.
                var recruit = new DuelActionRecruitCharacterScript(opPlayerNo, slot, StartingCardName1, isCheckEnemyArea: true, option: new RecruitOption { Hp = StartingCardHp1, BaseAtk = StartingCardAtk1, IsQuickRecruit = true }, useCost: true, level: StartingCardLevel1 ?? 1);
                // A card whose recruit fails validation is skipped and adds no executions, but a
                // slot it took from the queue is not returned.
                if (recruit.Validate(duel))
                {
                    executions.AddRange(recruit.Process(duel));
                }
            }

            // カード2を配置
            if (!string.IsNullOrEmpty(StartingCardName2))
            {
                // Same slot choice as card 1, drawing from the same queue.
                var slot = StartingCardSlot2 ?? slots.Dequeue();
                var recruit = new DuelActionRecruitCharacterScript(opPlayerNo, slot, StartingCardName2, isCheckEnemyArea: true, option: new RecruitOption { Hp = StartingCardHp2, BaseAtk = StartingCardAtk2, IsQuickRecruit = true }, useCost: true, level: StartingCardLevel2 ?? 1);
                if (recruit.Validate(duel))
                {
                    executions.AddRange(recruit.Process(duel));
                }
            }

            // カード3を配置
            if (!string.IsNullOrEmpty(StartingCardName3))
            {
                // Same slot choice as cards 1 and 2.
                var slot = StartingCardSlot3 ?? slots.Dequeue();
                var recruit = new DuelActionRecruitCharacterScript(opPlayerNo, slot, StartingCardName3, isCheckEnemyArea: true, option: new RecruitOption { Hp = StartingCardHp3, BaseAtk = StartingCardAtk3, IsQuickRecruit = true }, useCost: true, level: StartingCardLevel3 ?? 1);
                if (recruit.Validate(duel))
                {
                    executions.AddRange(recruit.Process(duel));
                }
            }

            // ターンエンドフェイズを可視に戻す
            executions.Add(new SetDuelFlag(DuelFlag.DisableEndPhase, false));
            // The list always starts and ends with the two flag executions, even when no card was
            // placed.
            return executions;
        }
    }
}
