/*
 * Keeps an ordered record of duel actions, each with its timestamp and the executions that
 * followed it, together with the duel parameter and hand. AddAction opens a new entry and
 * AddExecution appends to the most recent one. So at least one AddAction must come before any
 * AddExecution; with no actions the index is -1 and the list indexer throws.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Action;
using EvtaRel.Duel.Execution;
using UnityEngine;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    public class ObserveAction
    {
        [JsonProperty]
        public IDuelAction Action;

        [JsonProperty]
        public System.DateTime DateTime;

        [JsonProperty]
        public List<IExecution> Executions;

        public ObserveAction(System.DateTime dateTime, IDuelAction action)
        {
            this.Action = action;
            DateTime = dateTime;
            Executions = new List<IExecution>();
        }
    }

    public class ObserveData
    {
        [JsonProperty]
        public List<ObserveAction> ObserveActions;

        [JsonProperty]
        public DuelParameter DuelParameter;

        [JsonProperty]
        public Hand Hand;

        /// <summary>
        /// Only the action list is created; DuelParameter and Hand stay null until assigned.
        /// </summary>
        [JsonConstructor]
        public ObserveData()
        {
            ObserveActions = new List<ObserveAction>();
        }

        public void AddAction(System.DateTime dateTime, IDuelAction action)
        {
            ObserveActions.Add(new ObserveAction(dateTime, action));
        }

        public void AddExecution(IExecution execution)
        {
            int lastIndex = ObserveActions.Count - 1;

            // A trigger execution is rebuilt around a new list holding the same child executions,
            // so later additions to the source trigger's list do not change what was recorded; the
            // child executions themselves are shared.
            if (execution is TriggerExecution)
            {
                TriggerExecution originalExecution = execution as TriggerExecution;
                List<IExecution> newExecutions = new List<IExecution>();

                foreach (IExecution e in originalExecution.Executions)
                {
                    newExecutions.Add(e);
                }

                TriggerExecution triggerExecution = new TriggerExecution(originalExecution.SourceCardId, originalExecution.SourceCardName, originalExecution.TriggerType, originalExecution.ActionType, originalExecution.Targets, originalExecution.LastPosition, newExecutions, originalExecution.PlayerNo, originalExecution.HasBattleLog);
                ObserveActions[lastIndex].Executions.Add(triggerExecution);
            }
            else
            {
                ObserveActions[lastIndex].Executions.Add(execution);
            }
        }

    }
}
