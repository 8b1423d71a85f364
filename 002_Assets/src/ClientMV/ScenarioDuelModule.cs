/*
 * Adds scripted scenario control on top of the local PVE flow. After every accepted action it also
 * queues a wave-progress action and re-evaluates all scenario instructions, each of which fires
 * while its remaining count is positive and its conditions hold. Validation can be narrowed in two
 * ways: by a named card the player must use (checkCardName) and by a wait-for-cutscene flag. Event
 * popups store per-choice actions on the duel, which are either discarded or run through the same
 * action path.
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
using Hand = EvtaRel.Duel.Hand;

namespace ClientMV
{
    internal abstract class ScenarioDuelModule : PveModule
    {
        public Scenario Scenario;
        private bool isDev = false;

        protected ScenarioDuelModule() : base()
        {
        }

        public override void OnRegistered()
        {
            base.OnRegistered();
            var server = Melvezo.GameSystem.Config.Get("FeatureMatrix");
            // The Dev and Master feature-matrix configs count as dev for the IsConfigDev and
            // IsConfigNotDev instruction conditions.
            this.isDev = server.Equals("Dev") || server.Equals("Master");
        }

        public override void StartDuel()
        {
            if (Scenario != null)
            {
                // Instructions meant for before the duel are evaluated first, ahead of the
                // optional debug action and the start action.
                foreach (var instruction in Scenario.beforeStartDuelInsctruction)
                {
                    this.ProcessInstruction(instruction);
                }
            }

            var isDebugDuel = Melvezo.GameSystem.Config.GetBool("DebugDuelMode", false);
            if (isDebugDuel)
            {
                var action = new StartDebugDuel(Duel.MyPlayerNo);
                AddDuelAction(action);
            }
            AddStartDuelAction();
        }
        public override bool IsValidAction(IDuelAction action)
        {
            // The card-name block takes precedence over the cutscene wait. Only when neither
            // applies does the ordinary validator decide alone.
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
            List<int> idList = new List<int>();
            // The ids of every card named checkCardName, from the deck and then from the hand
            // without duplicates, are the only ones the player may play.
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
            // Finds the action's card id. It stays -1 for other action types, takes the card for a
            // use, single-card replace or recruit action, and becomes -2 for an all-out attack.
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

            // preCheckCardID remembers the last blocked id, so the block dialogue plays once per
            // new attempt. Retrying the same id returns false without replaying it, and trying a
            // different id plays it again.
            if (Duel.preCheckCardID != cardId)
            {
                Duel.preCheckCardID = cardId;
                if (!string.IsNullOrEmpty(Duel.dialogueKeyWhenBlock))
                {
                    var play = new PlayCutsceneByKey(Duel.MyPlayerNo, Duel.dialogueKeyWhenBlock);
                    AddDuelAction(play);
                }
                return false;
            }

            return false;
        }

        private bool ValidateWaitYieldAction(IDuelAction action)
        {
            var controller = GameSystem.FindModule<CutsceneController>();
            // Until the cutscene controller reports a yield, only cutscene playback, phase and
            // phase-ending actions and the flag script reach the ordinary validator; everything
            // else is refused.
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

        public override void AddDuelAction(IDuelAction duelAction)
        {
            // The action goes through PveModule first, so both the wave-progress action and the
            // scenario pass see the state it produced.
            base.AddDuelAction(duelAction);
            base.AddDuelAction(new WaveProgressAction(duelAction.playerNo));
            this.ProcessScenario();
        }

        public void ProcessScenario()
        {
            if (Scenario != null)
            {
                foreach (var instruction in Scenario.Instructions)
                {
                    this.ProcessInstruction(instruction);
                }
            }
        }

        protected void ProcessInstruction(Instruction instruction)
        {
            // Remains is a use counter: an instruction with Remains 1 fires once, drops to 0 and
            // is skipped from then on.
            if (instruction.Remains > 0)
            {
                bool shouldPerform = true;
                // The first dev or non-dev condition found decides whether the instruction may act
                // under the current config; other conditions leave it true.
                foreach (var condition in instruction.Conditions)
                {
                    if (condition is IsConfigDev)
                    {
                        shouldPerform = this.isDev;
                        break;
                    }
                    if (condition is IsConfigNotDev)
                    {
                        shouldPerform = !this.isDev;
                        break;
                    }
                }


                if (instruction.CheckConditions(Duel) && instruction.Validate(Duel))
                {
                    if (shouldPerform)
                    {
                        instruction.Remains--;
                        // base.AddDuelAction calls PveModule directly, so actions from
                        // instructions neither queue wave progress nor start another scenario
                        // pass.
                        foreach (var action in instruction.Process(Duel))
                        {
                            base.AddDuelAction(action);
                        }
                        foreach (var action in instruction.Actions)
                        {
                            base.AddDuelAction(action);
                        }
                        Scenario.RepeatScenario(Duel);
                    }
                }
            }
        }

        // 이벤트 팝업에서 취소: 선택지별 결과 액션을 버린다.
        public void ClearEventResultAction()
        {
            Duel.EventResultActions = null;
        }

        // 이벤트 팝업에서 고른 선택지(1~3)의 결과 액션을 듀얼에 더한다.
        public void ExcutionEventResultAction(int index)
        {
            // The stored choices are cleared before any action runs, so the same choices cannot be
            // used twice. A null map or an index with no entry adds nothing.
            var actions = Duel.EventResultActions;
            Duel.EventResultActions = null;
            List<IDuelAction> list;
            if (actions == null || !actions.TryGetValue(index, out list))
                return;
            foreach (var action in list)
            {
                // Goes through this class's AddDuelAction, so wave progress and the scenario pass
                // follow each result action.
                AddDuelAction(action);
            }
        }
    }
}
