/*
 * Replays a recorded list of ObserveAction entries instead of taking player input. StartDuel shows
 * the initial hand and arms playback. On each Update, once the scheduled time has passed, one
 * action's executions are applied to the Duel in batches and sent to presentation, and the next
 * action is scheduled after the same gap as in the recording. AddDuelAction ignores live actions,
 * and giving up or finishing returns to the main menu.
 */
using System;
using System.Collections.Generic;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using ClientMV.DuelScene;
using static Melvezo.GameSystem;

namespace ClientMV
{
    internal class ObserverDuelModule : DuelModule
    {
        public ObserverDuelModule()
        {
        }

        private bool isOnProcess;
        private int actionIndex;
        private DateTime processTime;

        private List<ObserveAction> actions;
        public bool IsObserveModeShowHand;

        public void SetDuel(List<ObserveAction> actions, bool isObserveModeShowHand)
        {
            this.actions = actions;
            this.IsObserveModeShowHand = isObserveModeShowHand;
        }

        public override void Update()
        {
            // processTime starts at MinValue, so the first action plays on the first Update after
            // StartDuel.
            if (isOnProcess && processTime <= DateTime.Now)
            {
                // A new batch begins at every PresentationTriggerExecution except the first; for
                // example, [A, T1, B, T2, C] becomes [A, T1, B] and [T2, C].
                var batches = new List<List<IExecution>>();
                var cur = new List<IExecution>();
                bool triggerCheck = false;
                foreach (var E in actions[actionIndex].Executions)
                {
                    if (E is PresentationTriggerExecution)
                    {
                        if (triggerCheck)
                        {
                            batches.Add(cur);
                            cur = new List<IExecution>();
                        }
                        else
                        {
                            triggerCheck = true;
                        }
                    }

                    cur.Add(E);
                }

                batches.Add(cur);

                foreach (var executions in batches)
                {
                    ProcessBatch(executions);
                }

                actionIndex++;
                if (actionIndex >= actions.Count)
                {
                    isOnProcess = false;
                }
                else
                {
                    // The delay is the recorded gap between this action and the previous one, so
                    // actions stamped 2 seconds apart play 2 seconds apart.
                    TimeSpan passTime = actions[actionIndex].DateTime - actions[actionIndex - 1].DateTime;
                    processTime = DateTime.Now + passTime;
                }
            }
        }

        void ProcessBatch(List<IExecution> batch)
        {
            // Every execution in the batch is applied to the Duel before the batch is handed to
            // presentation.
            foreach (var executions in batch)
            {
                DuelProcessor.ProcessDuelExecution(Duel, executions);
            }

            PresentationInterpreter presentation = ModuleManager.Find<PresentationInterpreter>();
            presentation?.AddPresentation(batch);
        }


        public override void StartDuel()
        {
            isOnProcess = true;
            actionIndex = 0;
            processTime = DateTime.MinValue;

            // The hand is presented here directly, because this StartDuel queues no start action.
            InitializeDrawMyHand();
        }

        public override void GiveUpDuel()
        {
            var switchLobby = new MVStateModule.SwitchToState(MVStateModule.State.MainMenu);
            switchLobby.Dispatch();
        }

        public override void Finish(Protocol.PVPResult result, Action success, Action failed)
        {
            var switchLobby = new MVStateModule.SwitchToState(MVStateModule.State.MainMenu);
            switchLobby.Dispatch();
        }

        public override void AddDuelAction(IDuelAction action)
        {
        }
    }
}
