/*
 * A leader-skill execution that adds a single target. Executing it runs the wrapped executions in
 * order through LeaderSkillBase.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution
{
    public class BlackWidowLeaderSkill : LeaderSkillBase 
    {
        [JsonProperty]
        public readonly TargetInfo Target;

        [JsonConstructor]
        public BlackWidowLeaderSkill(string leaderName, TargetInfo target, List<IExecution> executions) : base(leaderName, executions)
        {
            Target = target;
        }
    }
}
