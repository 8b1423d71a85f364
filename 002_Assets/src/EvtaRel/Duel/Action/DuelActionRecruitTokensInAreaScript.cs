/*
 * Debug action that recruits a given number of token copies of one character card into randomly
 * chosen free slots from a listed area. Validate and Process apply the same free-slot test: a slot
 * must hold no character, and for AI-issued actions it must also pass AbleToRecruit. Process
 * registers every token first, then places them one per slot, applies any recruit option overrides
 * and records each recruit. An AI-issued action then also advances to the next phase, unless the
 * duel has DisableEndPhase set.
 */
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Action
{
    internal class DuelActionRecruitTokensInAreaScript : DuelActionBase
    {
        [JsonProperty] private readonly string cardName;
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))] private readonly List<SlotEnum> slotEnums;
        [JsonProperty] private readonly RecruitOption option;
        [JsonProperty] private readonly int count;
        /// <summary>
        /// When true, slots failing AbleToRecruit are excluded, and the action ends the phase after
        /// recruiting.
        /// </summary>
        [JsonProperty] private readonly bool isAIAction;

        [JsonConstructor]
        public DuelActionRecruitTokensInAreaScript(PlayerNo playerNo, List<SlotEnum> slotEnums, string cardName, int count, RecruitOption option = null, bool isAIAction = false) : base(playerNo)
        {
            this.cardName = cardName;
            this.slotEnums = slotEnums;
            this.count = count;
            this.option = option;
            this.isAIAction = isAIAction;
        }

        public override bool Validate(Duel duel)
        {
            if (!duel.IsDebugUsable)
            {
                return false;
            }

            CardData cardData = duel.CardFactory.GetCardData(cardName);
            if (!cardData.cardType.IsCharacterCard())
            {
                return false;
            }

            var battlefield = duel.Battlefield;
            // Counts free slots; a slot listed twice in slotEnums is counted twice. With four free
            // slots and count 2 the action is valid; with one free slot it is not.
            int validSlots = 0;
            foreach (var slot in slotEnums)
            {
                Slot spawn = battlefield.GetSlot(slot);
                bool isAIBlocked = isAIAction && !spawn.AbleToRecruit();
                bool isOccupied = spawn.GetCharacter() != null;
                if (!isAIBlocked && !isOccupied)
                {
                    validSlots++;
                }
            }

            return validSlots >= count;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();

            var cardDescList = new List<CardDesc>(count);
            // All tokens are registered ahead of any recruit execution, and cardDescList[i] is
            // later paired with the i-th chosen slot.
            for (int i = 0; i < count; ++i)
            {
                int cardId = duel.GetNextTokenId(playerNo);
                CardData cardData = duel.CardFactory.GetCardData(cardName);
                var cardDesc = new CardDesc(cardName, cardId, 1, playerNo, cardData.cost, true, false, false);
                executions.Add(new RegisterTokenCard(playerNo, cardDesc));
                cardDescList.Add(cardDesc);
            }

            var spawnList = new List<SlotEnum>();
            var battlefield = duel.Battlefield;
            // Rebuilds the same list Validate counted. Process depends on Validate having passed,
            // because count must not exceed spawnList.Count.
            foreach (var slot in slotEnums)
            {
                Slot spawn = battlefield.GetSlot(slot);
                bool isAIBlocked = isAIAction && !spawn.AbleToRecruit();
                bool isOccupied = spawn.GetCharacter() != null;
                if (!isAIBlocked && !isOccupied)
                {
                    spawnList.Add(slot);
                }
            }

            for(int i = 0; i < count; ++i)
            {
                // A random index into the remaining free slots. With four free slots the first
                // pick is among four and the second among the remaining three.
                int rand = new System.Random().Next(0, spawnList.Count);
                SlotEnum slot = spawnList[rand];

                // With an option, the recruit uses its quick-recruit and wave settings, then
                // applies the HP, attack and flag overrides to the new token, each only when set.
                if (option != null)
                {
                    executions.Add(new RecruitCharacterScript(slot, cardDescList[i].CardId, option, option.IsQuickRecruit, option.WaveOrder));

                    if(option.Hp != null)
                    {
                        executions.Add(new SetCharacterBaseHp(cardDescList[i].CardId, (int)option.Hp, true));
                    }
                    if(option.BaseAtk != null)
                    {
                        executions.Add(new SetCharacterBaseAtk(cardDescList[i].CardId, (int)option.BaseAtk));
                    }
                    if (option.FlagList != null)
                    {
                        foreach(var flag in option.FlagList)
                        {
                            executions.Add(new SetCharacterFlag(cardDescList[i].CardId, flag, true));
                        }
                    }
                    executions.Add(new SetRecruitOption(slot, option, true));
                }
                else
                {
                    // Without an option the recruit is plain: no quick recruit and WaveOrder.None.
                    executions.Add(new RecruitCharacterScript(slot, cardDescList[i].CardId, option, false, WaveOrder.None));
                }

                executions.Add(new ActionRecord(playerNo, new List<string>() { "Recruit", cardName }, 1));

                // Removing the used entry keeps two tokens out of the same slot in this call.
                spawnList.RemoveAt(rand);
            }

            // Only AI-issued actions move the phase on, and DisableEndPhase suppresses even that.
            if (isAIAction && !duel.HasFlag(DuelFlag.DisableEndPhase))
            {
                executions.Add(new SetPhase(playerNo, duel.GetNextPhase(), 0f));
            }

            return executions;
        }
    }
}
