/*
 * Replays a recorded list of duel actions for observation instead of running the duel from input.
 * SetDuel stores the actions, and StartDuel resets the cursor and makes the first action due at
 * once. Each Update applies the next action once its time has passed, and later actions are spaced
 * by the gaps between their recorded timestamps. An action's executions are applied to the duel
 * and handed to the presentation interpreter in batches that split at presentation triggers.
 * Giving up and finishing both just return to the main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EvtaRel;
using EvtaRel.Data;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;

namespace ClientMV
{
    internal class ObserveDuelModule : DuelModule
    {
        /// <summary>
        /// True from StartDuel until the last action has been applied.
        /// </summary>
        bool isOnProcess = false;
        int actionIndex = 0;
        /// <summary>
        /// Wall-clock time at which actions[actionIndex] becomes due.
        /// </summary>
        DateTime processTime;
        List<ObserveAction> actions = null;
        public bool IsObserveModeShowHand = false;

        public override void CreateDuel(DuelParameter duelParameter)
        {
            // Blitz duels are built here from the client data repositories; every other duel type
            // goes through the base module.
            if (duelParameter.Type.IsBlitzMode())
            {
                EvtaRel.Data.BattleConfigData battleConfig = BattleConfigFactory.CreateBattleConfig(duelParameter.Type, duelParameter.stageID);
                this.Duel = new BlitzDuel(duelParameter, Data.DB.CardDataRepository, Data.DB.BlitzTriggerDataRepository, Data.DB.SynergyDataRepository, new CardLevelEnhanceTable(Data.DB.CardLevelEnhanceDataRepository.BlitzEnhanceTable), new TurnByCosmicFragmentTable(Data.DB.TurnByCosmicFragmentDataRepository.Table), battleConfig, DropRewardHelper.CreateDropRewardCount(duelParameter.Type), 0);
            }
            else
            {
                base.CreateDuel(duelParameter);
            }
        }

        public void SetDuel(List<ObserveAction> actions, bool isObserveModeShowHand) {
            this.actions = actions;
            IsObserveModeShowHand = isObserveModeShowHand;
        }

        public override void Update()
        {
            if (this.isOnProcess) {
                if (this.processTime <= DateTime.Now) {
                    List<List<IExecution>> processBatches = new List<List<IExecution>>();
                    var batch = new List<IExecution>();
                    bool isTriggered = false;
                    // Example: executions [A, T1, B, T2, C], where T1 and T2 are presentation
                    // triggers, give the batches [A, T1, B] and [T2, C]. The first trigger stays
                    // in the opening batch, and each later trigger starts a new one.
                    foreach (var e in actions[this.actionIndex].Executions) {
                        // Cutscene executions are left out of the replay entirely.
                        if (e is PlayCutscene || e is PlayCutsceneNow) {
                            continue;
                        }
                        else {
                            if (e is PresentationTriggerExecution) {
                                if (isTriggered) {
                                    processBatches.Add(batch);
                                    batch = new List<IExecution>();
                                }
                                else {
                                    isTriggered = true;
                                }
                            }
                            batch.Add(e);
                        }
                    }
                    // The final batch is always added, even when it is empty.
                    processBatches.Add(batch);

                    foreach (var batchedExecution in processBatches) {
                        ProcessBatch(batchedExecution);
                    }

                    this.actionIndex++;
                    if (this.actionIndex >= actions.Count) {
                        this.isOnProcess = false;
                    }
                    else {
                        // Example: recorded times of 10:00:00 and 10:00:03 make the next action
                        // due three seconds from now, however late the current one actually ran.
                        TimeSpan duration = actions[this.actionIndex].DateTime - actions[this.actionIndex - 1].DateTime;
                        this.processTime = DateTime.Now + duration;
                    }
                }
            }
        }

        void ProcessBatch(List<IExecution> batch) {
            foreach (var execution in batch) {
                // Duel state is updated for the whole batch first, and then the batch goes to
                // presentation as one unit. If no interpreter is registered, the state still
                // advances.
                DuelProcessor.ProcessDuelExecution(Duel, execution);
            }

            var interpreter = Melvezo.GameSystem.ModuleManager.Find<DuelScene.PresentationInterpreter>();
            if (interpreter != null) {
                interpreter.AddPresentation(batch);
            }
        }

        public override void StartDuel() {
            this.isOnProcess = true;
            this.actionIndex = 0;
            // MinValue makes the first action due on the very next Update.
            this.processTime = DateTime.MinValue;

            InitializeDrawMyHand();
        }

        public override void GiveUpDuel() {
            new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
        }

        /// <summary>
        /// The result and both callbacks go unused; finishing an observed duel only switches to the
        /// main menu.
        /// </summary>
        public override void Finish(Protocol.PVPResult result, Action success, Action failed)
        {
            new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
        }

        public override void AddDuelAction(EvtaRel.Duel.Action.IDuelAction action)
        {
            /// Do nothing
        }
    }
}
