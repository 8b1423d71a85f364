/*
 * Runs blitz PvE scenario duels. CreateDuel builds a BlitzDuel from the DB repositories, a battle
 * config for the duel type and stage, and a drop reward count. StartDuel runs the scenario's
 * pre-start instructions, draws the local hand, then queues the blitz start action and, if stage
 * data exists, an objective title. Finish sends the result to StoryModule as a finish or a cancel.
 */
using ClientMV.Data;
using ClientMV.Protocol;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Scenario;
using Melvezo;
using SELRINOR.Network;
using System;
using System.Collections.Generic;
using EvtaRel.Duel.Action;

namespace ClientMV
{
    using static ClientMV.Data.DB;
    class BlitzPveModule : ScenarioDuelModule
    {
        public override void CreateDuel(DuelParameter duelParameter)
        {
            // The battle config depends on both the duel type and the stage id, so the same stage
            // can get a different config under another type.
            BattleConfigData battleConfig = BattleConfigFactory.CreateBattleConfig(duelParameter.Type, duelParameter.stageID);

            Duel = new BlitzDuel(
                duelParameter,
                CardDataRepository,
                BlitzTriggerDataRepository,
                SynergyDataRepository,
                new CardLevelEnhanceTable(CardLevelEnhanceDataRepository.EnhanceTable),
                new TurnByCosmicFragmentTable(CosmicFragmentDropRatioDataRepository.Table),
                battleConfig,
                DropRewardHelper.CreateDropRewardCount(duelParameter.Type));
        }

        public override void Finish(PVPResult clientResult, Action success, Action failed)
        {
            var storyModule = GameSystem.FindModule<StoryModule>();

            DuelFinishRecord record = Duel.CreateFinishRecord();
            // Three false entries are passed as the alive status list; nothing in this method
            // changes them.
            List<bool> aliveStatusList = new List<bool> { false, false, false };

            // Only Win and Lose count as a finished story. Every other PVPResult cancels it, and a
            // cancel gets no alive list or stage id.
            if (clientResult == PVPResult.Win || clientResult == PVPResult.Lose)
            {
                // Difficulty is always Normal here.
                storyModule.Finish(Duel.DuelType, StageDifficulty.Normal, Duel.StageID, record, aliveStatusList,
                    success, () =>
                    {
                        // On failure the failed callback runs first, then the error is logged.
                        failed();
                        Trace.Error("StoryModule.FinishStory() is Failed");
                    });
            }
            else
            {
                storyModule.Cancel(Duel.DuelType, StageDifficulty.Normal, record, success, () =>
                {
                    failed();
                    Trace.Error("StoryModule.CancelStory() is Failed");
                });
            }
        }

        public override void StartDuel()
        {
            // With no scenario loaded, the pre-start instructions are skipped and the duel starts
            // straight away.
            if (Scenario != null)
            {
                foreach (Instruction instruction in Scenario.beforeStartDuelInsctruction)
                {
                    ProcessInstruction(instruction);
                }
            }

            // The hand is drawn before BlitzStartDuel is queued, so the start action comes after
            // the draw.
            InitializeDrawMyHand();

            {
                var action = new BlitzStartDuel(Duel.MyPlayerNo);
                AddDuelAction(action);

                var stageData = BlitzModeDataRepository.GetStageData(Duel.StageID);
                // A stage with no blitz stage data gets no objective title action.
                if (stageData != null)
                {
                    // The title is the stage's TitleKey translated through the localization
                    // repository.
                    var title = LocalizationDataRepository.TranslateText(stageData.TitleKey);
                    var commandSetObjectiveController = new DuelActionSetObjectiveControllerScript(Duel.MyPlayerNo, ObjectiveControllerType.StageNumber, title, true);
                    AddDuelAction(commandSetObjectiveController);
                }
            }
        }
    }
}
