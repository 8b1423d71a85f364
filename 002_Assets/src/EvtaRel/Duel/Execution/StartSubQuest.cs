/*
 * Creates the duel's sub quest from a list of objectives the first time it runs, then sets whether
 * the sub quest is active.
 */
using System.Collections.Generic;
using System.Linq;
using EvtaRel.Duel.Objective;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class StartSubQuest : ExecutionBase
    {
        [JsonProperty]
        public readonly bool IsActivate;

        [JsonProperty]
        public readonly List<IObjective> ObjectiveToSubQuest;

        /// <summary>
        /// IsActivate is derived from the list: true when it has at least one objective, false when
        /// it is empty. Because Any is called on the list, a null list throws.
        /// </summary>
        [JsonConstructor]
        public StartSubQuest(List<IObjective> objectiveToSubQuest)
        {
            ObjectiveToSubQuest = objectiveToSubQuest;
            IsActivate = objectiveToSubQuest.Any();

        }

        /// <summary>
        /// A sub quest is built only when none exists, so objectives are added once. A later
        /// StartSubQuest with an empty list adds nothing and only deactivates the existing sub
        /// quest.
        /// </summary>
        public override void Execute(Duel duel)
        {
            if (duel.SubQuest == null)
            {
                SubQuest sq = new SubQuest();
                sq.ObjectiveToSubQuest.AddRange(ObjectiveToSubQuest);
                duel.SubQuest = sq;
            }
            duel.SubQuest.SetActivate(IsActivate);
        }
    }
}
