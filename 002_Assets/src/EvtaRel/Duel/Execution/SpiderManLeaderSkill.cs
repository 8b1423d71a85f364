/*
 * A leader-skill execution that records, for playerNo, the resulting leader HP and the resource
 * results for both sides. The wrapped executions still run through LeaderSkillBase.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace EvtaRel.Duel.Execution
{
    public class SpiderManLeaderSkill : LeaderSkillBase 
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;
        [JsonProperty]
        public readonly int MyLeaderHpResult;
        /// <summary>
        /// Both resource results are nullable, so either side may carry no resource value.
        /// </summary>
        [JsonProperty]
        public readonly int? MyLeaderResourceResult;
        [JsonProperty]
        public readonly int? OpponentLeaderResourceResult;

        [JsonConstructor]
        public SpiderManLeaderSkill(string leaderName, PlayerNo playerNo, int myLeaderHpResult, int? myLeaderResourceResult, int? opponentLeaderResourceResult, List<IExecution> executions) 
            : base(leaderName, executions)
        {
            this.PlayerNo = playerNo;
            MyLeaderHpResult = myLeaderHpResult;
            MyLeaderResourceResult = myLeaderResourceResult;
            OpponentLeaderResourceResult = opponentLeaderResourceResult;
        }
    }
}
