/*
 * Sets one of the ThanosLeader's three lane flags for playerNo to value. The flag is chosen by
 * comparing lane with the left, middle and right lane constants of Battlefield.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
    class ThanosLeaderSkill : ExecutionBase 
    {
		[JsonProperty]
		private readonly PlayerNo playerNo;
		[JsonProperty]
		private readonly int lane;
		[JsonProperty]
        private readonly bool value;

        [JsonConstructor]
        public ThanosLeaderSkill(PlayerNo playerNo, int lane, bool value)
        {
			this.playerNo = playerNo;
			this.lane = lane;
            this.value = value;
        }

        public override void Execute(Duel duel)
        {
			// The leader of playerNo must be a ThanosLeader, because the as-cast gives null
			// otherwise.
			var thanosLeader = duel.GetLeader(playerNo) as ThanosLeader;
            
            // A lane that matches none of the three constants changes nothing.
            if(lane == Battlefield.LeftLane)
            {
                thanosLeader.IsLeftLaneMatchCountFour = value;
            }
            else if(lane == Battlefield.MiddleLane)
            {
				thanosLeader.IsMiddleLaneMatchCountFour = value;
            }
            else if(lane == Battlefield.RightLane)
            {
                thanosLeader.IsRightLaneMatchCountFour = value;
            }
        }
    }
}
