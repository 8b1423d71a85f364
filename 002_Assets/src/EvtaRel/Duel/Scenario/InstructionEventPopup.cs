/*
 * Scenario instruction for an event popup with up to three outcomes, each holding its own list of
 * duel actions. Callers fill the lists through AddResultAction. Process publishes the lists to the
 * duel keyed 1, 2 and 3 before running the base instruction. GetDuelAction widens the base search
 * to the actions stored in the outcomes.
 */
using System;
using System.Collections.Generic;
using Melvezo;
using EvtaRel.Duel.Execution;
using EvtaRel.Duel.Action;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Scenario
{
    public class EventPopupInstruction : Instruction
    {
        [JsonProperty(ItemConverterType = typeof(TypeHandlingConverter<IDuelAction>))]
        public List<IDuelAction> ResultActions1 { get; private set; }
        [JsonProperty(ItemConverterType = typeof(TypeHandlingConverter<IDuelAction>))]
        public List<IDuelAction> ResultActions2 { get; private set; }
        [JsonProperty(ItemConverterType = typeof(TypeHandlingConverter<IDuelAction>))]
        public List<IDuelAction> ResultActions3 { get; private set; }

        /// <summary>
        /// Starts with three empty lists, so adding and publishing after construction never meet a
        /// null list.
        /// </summary>
        public EventPopupInstruction() : base()
        {
            ResultActions1 = new List<IDuelAction>();
            ResultActions2 = new List<IDuelAction>();
            ResultActions3 = new List<IDuelAction>();
        }

        public override List<IDuelAction> Process(Duel duel)
        {
            var rets = new Dictionary<int, List<IDuelAction>>();
            rets.Add(1, ResultActions1);
            rets.Add(2, ResultActions2);
            rets.Add(3, ResultActions3);
            // The dictionary holds the same list objects, so actions added to this instruction
            // later are also visible through duel.EventResultActions.
            duel.EventResultActions = rets;
            return base.Process(duel);
        }

        public void AddResultAction(int index, IDuelAction action)
        {
            // Indexes other than 1, 2 and 3 fall through the switch, and the action is dropped
            // without error.
            switch (index)
            {
                case 1:
                    ResultActions1.Add(action);
                    break;
                case 2:
                    ResultActions2.Add(action);
                    break;
                case 3:
                    ResultActions3.Add(action);
                    break;
            }
        }

        public void AddResultAction(int index, List<IDuelAction> actions)
        {
            switch (index)
            {
                case 1:
                    ResultActions1.AddRange(actions);
                    break;
                case 2:
                    ResultActions2.AddRange(actions);
                    break;
                case 3:
                    ResultActions3.AddRange(actions);
                    break;
            }
        }

        public override List<IDuelAction> GetDuelAction(Type type)
        {
            var actions = base.GetDuelAction(type);
            var all = new List<IDuelAction>();
            all.AddRange(ResultActions1);
            all.AddRange(ResultActions2);
            all.AddRange(ResultActions3);
            foreach (var ac in all)
            {
                // This is an exact type comparison, so actions of a derived type are not matched
                // when a base type is requested.
                if (ac.GetType() == type)
                {
                    actions.Add(ac);
                }
            }
            return actions;
        }
    }
}
