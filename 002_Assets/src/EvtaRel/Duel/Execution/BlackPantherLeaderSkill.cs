/*
 * A leader-skill execution that adds a list of targets. Executing it runs the wrapped executions
 * in order through LeaderSkillBase.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution
{
    public class BlackPantherLeaderSkill : LeaderSkillBase 
    {
        [JsonProperty]
        public readonly List<TargetInfo> Targets;

        [JsonConstructor]
        public BlackPantherLeaderSkill(string leaderName, List<TargetInfo> targets, List<IExecution> executions) 
            : base(leaderName, executions)
        {
            Targets = targets;
        }
    }
}
