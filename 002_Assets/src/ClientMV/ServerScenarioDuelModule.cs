/*
 * Runs a scenario duel whose actions are sent to the server instead of being applied locally.
 * Start adds a scenario-init action and the start action, both through the overridden
 * AddDuelAction. Local validation mirrors ScenarioDuelModule: a required card name restricts plays
 * to cards of that name, and the cutscene-wait flag narrows the allowed actions until the cutscene
 * yields.
 */
using Melvezo;
using ClientMV.Protocol;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using System.Linq;
using System.Collections.Generic;
using ClientMV.Cutscene;
using System;
using EvtaRel.Duel.Scenario.Condition;
using ClientMV.DuelScene;
using EvtaRel.Duel.Scenario;
using Newtonsoft.Json;
using Hand = EvtaRel.Duel.Hand;

namespace ClientMV
{
    internal abstract class ServerScenarioDuelModule : ServerPveModule
    {
        protected ServerScenarioDuelModule() : base()
        {
        }

        public override void StartDuel()
        {
            var action = new InitScenarioAction(Duel.MyPlayerNo);
            AddDuelAction(action);
            AddStartDuelAction();
        }
        public override bool IsValidAction(IDuelAction action)
        {
            // The card-name restriction is checked before the cutscene wait, and ordinary
            // validation applies only when neither is active.
            if (Duel.checkCardName.IsNullOrEmpty() == false)
                return ValidateBlockAnotherAction(action);
            if (Duel.HasFlag(DuelFlag.WaitYieldCutscene))
            {
                return ValidateWaitYieldAction(action);
            }
            return DuelProcessor.ValidateAction(Duel, action);
        }
        private bool ValidateBlockAnotherAction(IDuelAction action)
        {
            Player player = Duel.GetPlayer(Duel.MyPlayerNo);
            List<CardDesc> cardDeckList = player.GetDeck().GetCards();
            // Collects the ids of deck and hand cards named checkCardName; only these may be
            // played while the restriction holds.
            List<int> idList = new List<int>();
            foreach (CardDesc cardDesc in cardDeckList)
            {
                if (cardDesc.Name == Duel.checkCardName)
                {
                    idList.Add(cardDesc.CardId);
                }
            }

            Hand handCardsList = player.GetHand();
            foreach (int tempCardId in handCardsList.CardIdList)
            {
                CardDesc cardDescription = Duel.FindCardDesc(tempCardId);
                if (cardDescription.Name == Duel.checkCardName && !idList.Contains(cardDescription.CardId))
                    idList.Add(cardDescription.CardId);
            }

            var card = action as DuelActionUseActionCard;
            // Use, single-card replace and recruit actions take their card id, an all-out attack
            // gets -2, and any other action type keeps -1.
            int cardId = -1;
            if (card != null)
                cardId = card.cardId;

            var replaceLeaderRequest = action as ReplaceCard;
            if (replaceLeaderRequest != null && replaceLeaderRequest.cardIdList.Count == 1)
                cardId = replaceLeaderRequest.cardIdList[0];

            var recruitCharacterRequest = action as DuelActionRecruitCharacter;
            if (recruitCharacterRequest != null)
                cardId = recruitCharacterRequest.cardId;
            var allAttack = action as AllOutAttackAction;
            if (allAttack != null)
                cardId = -2;

            if (idList.Contains(cardId))
            {
                return DuelProcessor.ValidateAction(Duel, action);
            }

            // The block dialogue plays only when the rejected id differs from the previous one, so
            // repeated attempts with the same card stay silent.
            if (Duel.preCheckCardID != cardId)
            {
                Duel.preCheckCardID = cardId;
                if (!string.IsNullOrEmpty(Duel.dialogueKeyWhenBlock))
                {
                    var play = new PlayCutsceneByKey(Duel.MyPlayerNo, Duel.dialogueKeyWhenBlock);
                    // This cutscene request is itself sent to the server through AddDuelAction.
                    AddDuelAction(play);
                }
                return false;
            }

            return false;
        }

        private bool ValidateWaitYieldAction(IDuelAction action)
        {
            var controller = GameSystem.FindModule<CutsceneController>();
            // Before the cutscene yields, only the listed cutscene, phase and flag actions reach
            // ordinary validation.
            if (controller.Yielded == false)
            {
                if (action is PlayCutsceneByKey)
                {
                    return DuelProcessor.ValidateAction(Duel, action);
                }
                else if (action is PlayCutsceneScript)
                {
                    return DuelProcessor.ValidateAction(Duel, action);
                }
                else if (action is DoPhaseAction)
                {
                    return DuelProcessor.ValidateAction(Duel, action);
                }
                else if (action is DuelActionEndTurnBeginPhase)
                {
                    return DuelProcessor.ValidateAction(Duel, action);
                }
                else if (action is DuelActionEndMainPhase)
                {
                    return DuelProcessor.ValidateAction(Duel, action);
                }
                else if (action is DuelActionEndDrawPhase)
                {
                    return DuelProcessor.ValidateAction(Duel, action);
                }
                else if (action is EndTurnEndPhase)
                {
                    return DuelProcessor.ValidateAction(Duel, action);
                }
                else if (action is SetDuelFlagScript) // 시나리오 추가용
                {
                    return DuelProcessor.ValidateAction(Duel, action);
                }
                else
                    return false;
            }
            else
                return DuelProcessor.ValidateAction(Duel, action);
        }

        public override void AddDuelAction(IDuelAction action)
        {
            // No request is sent once the duel is missing or has ended.
            if (Duel == null || Duel.IsDuelEnd)
                return;
            string name = action.GetActionName();
            // Default JsonConvert settings write public members without type names; the action
            // name is sent as a separate argument.
            string json = JsonConvert.SerializeObject(action);
            var module = GameSystem.FindModule<SELRINOR.Network.RPCModule>();
            // Success does nothing here, and this method does not apply the action locally. A
            // failure is only logged.
            module.PVPRoom.AddDuelActionAsync(name, json
                , (result) => { }
                , (result) => { Trace.Error("AddDuelActionAsync is Failed:" + result.msg); });
        }
    }
}
