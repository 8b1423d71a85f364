/*
 * The base for leader-skill executions. It keeps the leader name and a list of child executions,
 * and Execute runs each child against the same duel in list order.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    public class LeaderSkillBase : ExecutionBase 
    {
        [JsonProperty]
        public readonly string LeaderName;
        /// <summary>
        /// Unlike LeaderName, this field is not readonly, so the list can be replaced after
        /// construction.
        /// </summary>
        [JsonProperty]
        public List<IExecution> Executions;

        [JsonConstructor]
        public LeaderSkillBase(string leaderName, List<IExecution> executions)
        {
            this.LeaderName = leaderName;
            Executions = executions;
        }

        public override void Execute(Duel duel)
        {
            foreach(var execution in Executions)
            {
                execution.Execute(duel);
            }
        }
    }
}
