/*
 * Debug action that recruits one named character into one slot, and the building block the
 * list-based recruit actions delegate to. Process looks the card up by name in the player's
 * library, then in the hand. It creates a new token card when none is found or when a token is
 * requested. It then emits the recruit execution, optional stat and flag overrides, logs, and
 * possibly a phase change.
 */
using EvtaRel.Data;
using EvtaRel.Duel.Execution;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
    public class DuelActionRecruitCharacterScript : DuelActionBase
    {
        [JsonProperty]
        public readonly string cardName;

        [JsonProperty]
        public readonly SlotEnum slotEnum;

        [JsonProperty]
        private readonly bool token;

        [JsonProperty]
        private readonly int level = 1;

        [JsonProperty]
        public readonly RecruitOption option;

        [JsonProperty]
        public readonly bool isAIAction;

        /// <summary>
        /// Deserialization goes through this constructor, which matches JSON property names to its
        /// parameter names.
        /// </summary>
        [JsonConstructor]
        public DuelActionRecruitCharacterScript(PlayerNo playerNo, SlotEnum slotEnum, string cardName, bool token, RecruitOption option = null, bool isAIAction = false, int level = 1)
            : base(playerNo)
        {
            this.cardName = cardName;
            this.slotEnum = slotEnum;
            this.token = token;
            this.option = option;
            this.isAIAction = isAIAction;
            this.level = level;
        }

        public override bool Validate(Duel duel)
        {
            if (!duel.IsDebugUsable)
                return false;

            var cardData = duel.CardFactory.GetCardData(cardName);
            if (!cardData.cardType.IsCharacterCard())
                return false;

            var battlefield = duel.Battlefield;
            var slot = battlefield.GetSlot(slotEnum);
            // The open-to-recruit test applies only to AI actions; every caller still needs an
            // empty slot.
            if (isAIAction && !slot.AbleToRecruit())
                return false;
            if (slot.GetCharacter() != null)
                return false;

            return true;
        }

        public override List<IExecution> Process(Duel duel)
        {
            var executions = new List<IExecution>();
            CardDesc fromedCardDesc = null;
            // With token set, the library and hand are not searched, and a new token card is
            // always created.
            if (!token)
            {
                var player = duel.GetPlayer(playerNo);
                var deck = player.GetLibrary();
                fromedCardDesc = deck.FindCardByName(cardName);
                if (fromedCardDesc == null)
                {
                    var hand = player.GetHand();
                    fromedCardDesc = hand.FindCardByName(cardName);
                }
            }

            if (fromedCardDesc == null)
            {
                int nextToken = duel.GetNextTokenId(playerNo);
                // Levels of zero or below become 1; for example, level 0 gives 1 and level 3 stays
                // 3.
                int tempLevel = level;
                if (tempLevel <= 0)
                    tempLevel = 1;
                var cardData = duel.CardFactory.GetCardData(cardName);
                fromedCardDesc = new CardDesc(cardName, nextToken, tempLevel, playerNo, cardData.cost, isVanish:true);

                // Registering the token is placed in the list ahead of the recruit execution,
                // which refers to this card id.
                executions.Add(new RegisterTokenCard(playerNo, fromedCardDesc));
            }

            if (option != null)
            {
                // Quick recruit and wave order come from the option. Without an option, the
                // recruit is not quick and uses WaveOrder.None.
                executions.Add(new RecruitCharacterScript(slotEnum, fromedCardDesc.CardId, option, option.IsQuickRecruit, option.WaveOrder));

                // Only overrides the option actually sets are applied; a null Hp or BaseAtk leaves
                // that stat alone.
                if (option.Hp != null)
                    executions.Add(new SetCharacterBaseHp(fromedCardDesc.CardId, option.Hp.GetValueOrDefault(), true));
                if (option.BaseAtk != null)
                    executions.Add(new SetCharacterBaseAtk(fromedCardDesc.CardId, option.BaseAtk.GetValueOrDefault()));

                if (option.FlagList != null)
                {
                    foreach (var characterFlag in option.FlagList)
                    {
                        executions.Add(new SetCharacterFlag(fromedCardDesc.CardId, characterFlag));
                    }
                }
                executions.Add(new SetRecruitOption(slotEnum,option, true));
            }
            else
            {
                executions.Add(new RecruitCharacterScript(slotEnum, fromedCardDesc.CardId, option, false, WaveOrder.None));
            }
            // AI recruits are logged for the current turn. Other recruits instead have both
            // leader-ability processing flags cleared on the new character.
            if (isAIAction)
            {
                var log = new RecruitActionLog(duel.Turn, fromedCardDesc.CardId, slotEnum);
                executions.Add(new AddActionLog(playerNo, log));
            }
            else
            {
                executions.Add(new UnsetCharacterFlag(fromedCardDesc.CardId, CharacterFlag.ProcessMyLeaderAbility));
                executions.Add(new UnsetCharacterFlag(fromedCardDesc.CardId, CharacterFlag.ProcessOpponentLeaderAbility));
            }


            var actionLog = new List<string>() { "Recruit", cardName };
            executions.Add(new ActionRecord(playerNo , actionLog));

            // An option tagged Alliance adds a combat record listing the recruited card id.
            if (option != null && option.Tag == "Alliance")
            {
                List<string> log = new List<string>() { "Alliance" };
                List<string> target = new List<string>() { fromedCardDesc.CardId.ToString() };
                executions.Add(new CombatRecord(playerNo, log, target.Count, target));
            }

            // The phase advances only for AI actions, and only when DisableEndPhase is not set on
            // the duel at processing time.
            if (isAIAction && !duel.HasFlag(DuelFlag.DisableEndPhase))
            {
                executions.Add(new SetPhase(playerNo, duel.GetNextPhase()));
            }
            return executions;
        }
    }

}
