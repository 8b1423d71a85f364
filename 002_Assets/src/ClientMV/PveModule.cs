/*
 * Applies a player action to the local duel model and feeds the resulting executions to the
 * presentation interpreter in batches. The static AddDuelAction runs the action through
 * DuelProcessor and applies every execution. It hands them out split at presentation-trigger
 * boundaries, then keeps running the trigger processor until it yields nothing or the duel ends,
 * flushing whenever a presentation trigger appears. When the SaveObserveData config is set, every
 * action and execution is also recorded. Afterwards it refreshes the main-phase UI on the local
 * player's turn and updates the scoreboard.
 */
using Melvezo;
using ClientMV.Protocol;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using System.Linq;
using System.Collections.Generic;
using ClientMV.Cutscene;
using EvtaRel.Duel.Scenario.Condition;
using ClientMV.DuelScene;

namespace ClientMV
{
    internal abstract class PveModule : DuelModule
    {
        protected PveModule() : base()
        {
        }

        public static void AddDuelAction(IDuelAction action,
            EvtaRel.Duel.Duel duel, IPresentationInterpreter interpreter)
        {
            var bSaveObserveData = GameSystem.Config.GetBool("SaveObserveData", false);
            if (bSaveObserveData)
            {
                var observeDataModule = GameSystem.FindModule<ObserveDataModule>();
                observeDataModule.AddAction(action);
            }
            // All executions are applied to the duel before any is handed to presentation, so
            // presentation runs after the model already holds the state this action produced.
            var executions = DuelProcessor.ProcessAction(duel, action);
            foreach (var exe in executions)
            {
                if (bSaveObserveData)
                {
                    var observeDataModule = GameSystem.FindModule<ObserveDataModule>();
                    observeDataModule.AddExecution(exe);
                }
                DuelProcessor.ProcessDuelExecution(duel, exe);
            }
            // Each pass takes everything up to, but not including, the second presentation
            // trigger. For [A, T1, B, T2, C] the first batch is [A, T1, B] and the next is [T2,
            // C]. Executions with no trigger left among them stay in the list and join the trigger
            // phase below.
            while (executions.Count > 0)
            {
                int? indexOfPresentationTrigger = null;
                for (var i = 0; i < executions.Count; i++)
                {
                    if (executions[i] is PresentationTriggerExecution)
                    {
                        if (indexOfPresentationTrigger != null)
                        {
                            break;
                        }
                        else
                        {
                            indexOfPresentationTrigger = i;
                        }
                    }
                    if (indexOfPresentationTrigger != null)
                    {
                        // Counts items from the first trigger onward, so on reaching a second
                        // trigger at index j the value equals j. With only one trigger it ends at
                        // the list length.
                        indexOfPresentationTrigger += 1;
                    }
                }
                if (indexOfPresentationTrigger != null)
                {
                    var executionsToPresentation = executions.GetRange(0, (int)indexOfPresentationTrigger);
                    interpreter?.AddPresentation(executionsToPresentation);
                    executions.RemoveRange(0, (int)indexOfPresentationTrigger);
                }
                else
                {
                    break;
                }
            }
            List<IExecution> triggerExecutions;
            // Triggers may cause further triggers, so the processor is called again until it
            // returns none or the duel ends. Accumulated executions are flushed only when a round
            // contained a presentation trigger.
            do
            {
                bool containPresentationTrigger = false;
                triggerExecutions = TriggerProcessor.ProcessTrigger(duel);
                foreach (var trigger in triggerExecutions)
                {
                    if (bSaveObserveData)
                    {
                        var observeDataModule = GameSystem.FindModule<ObserveDataModule>();
                        observeDataModule.AddExecution(trigger);
                    }
                    executions.Add(trigger);
                    DuelProcessor.ProcessDuelExecution(duel, trigger);
                    if (trigger is PresentationTriggerExecution)
                    {
                        containPresentationTrigger = true;
                    }
                }
                if (interpreter != null && executions.Any())
                {
                    if (containPresentationTrigger)
                    {
                        interpreter.AddPresentation(executions);
                        executions.Clear();
                    }
                }
            } while (triggerExecutions.Count > 0 && !duel.IsDuelEnd);
            // Whatever is left after the last trigger round is sent in one final batch.
            if (interpreter != null && executions.Any())
            {
                interpreter.AddPresentation(executions);
            }

            if (duel.Phase == EvtaRel.Phase.MainPhase && duel.MyPlayerNo == duel.TurnSide)
            {
                var updateAferUseCardMessage = new DuelSceneMainModule.UpdateAfterUseCardMessage();
                updateAferUseCardMessage.PlayerNo = duel.TurnSide;
                updateAferUseCardMessage.Dispatch(null);
            }

            var scoreboard = GameSystem.FindModule<ScoreboardController>();
            if (scoreboard != null)
            {
                scoreboard.UpdateScoreboard();
            }
        }

        public override void AddDuelAction(IDuelAction action)
        {
            // An ended duel ignores further actions, including the give-up below.
            if (Duel.IsDuelEnd)
            {
                return;
            }
            var presentationInterpreter = GameSystem.ModuleManager.Find<IPresentationInterpreter>();
            AddDuelAction(action, Duel, presentationInterpreter);
        }

        public override void GiveUpDuel()
        {
            var giveUp = new DuelActionGiveUpDuel(Duel.MyPlayerNo);
            AddDuelAction(giveUp);
        }
    }
}
