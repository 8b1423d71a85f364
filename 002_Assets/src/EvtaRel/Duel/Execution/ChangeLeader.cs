/*
 * Replaces a player's leader with the Leader object it carries. LeaderName, HasShot and
 * LeaderDescKey are only serialized for presentation and play no part in Execute.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    /// <summary>
    /// 플레이어(PlayerNo)의 리더를 LeaderName 의 리더(Leader)로 바꾼다. HasShot: 바꾸는 연출을 할지, LeaderDescKey: 리더 설명.
    /// </summary>
    public class ChangeLeader : ExecutionBase
    {
        [JsonProperty]
        public readonly PlayerNo PlayerNo;

        [JsonProperty]
        public readonly string LeaderName;

        [JsonProperty]
        public readonly Leader Leader;

        [JsonProperty]
        public readonly bool HasShot;

        [JsonProperty]
        public readonly string LeaderDescKey;

        [JsonConstructor]
        public ChangeLeader(PlayerNo playerNo, string leaderName, Leader leader, bool hasShot, string leaderDescKey)
        {
            this.PlayerNo = playerNo;
            this.LeaderName = leaderName;
            this.Leader = leader;
            this.HasShot = hasShot;
            this.LeaderDescKey = leaderDescKey;
        }

        public override void Execute(Duel duel)
        {
            // Only the ready-made Leader is applied. LeaderName is never used to build or look up
            // a leader here.
            duel.GetPlayer(PlayerNo).SetNewLeader(Leader);
        }
    }
}
