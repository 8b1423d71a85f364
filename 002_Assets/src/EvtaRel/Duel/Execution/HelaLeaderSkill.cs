/*
 * A leader-skill execution that adds a player number. Executing it runs the wrapped executions in
 * order through LeaderSkillBase.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution
{
    public class HelaLeaderSkill : LeaderSkillBase 
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonConstructor]
        public HelaLeaderSkill(string leaderName, PlayerNo playerNo, List<IExecution> executions) 
            : base(leaderName, executions)
        {
            this.PlayerNo = playerNo;
        }
    }
}
