/*
 * Three executions change one player's leader flag when run against a duel. SetLeaderFlag stores a
 * count, 1 by default. UnSetLeaderFlag stores zero. RemoveLeaderFlag deletes the entry from
 * LeaderFlags. JsonProperty lets the readonly fields be serialized.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
	internal class SetLeaderFlag : ExecutionBase
	{
		[JsonProperty]
		private readonly PlayerNo playerNo;

		[JsonProperty]
		private readonly LeaderFlag leaderFlag;

		[JsonProperty]
		private readonly int count;

		public SetLeaderFlag(PlayerNo playerNo, LeaderFlag leaderFlag, int count = 1)
		{
			this.playerNo = playerNo;
			this.leaderFlag = leaderFlag;
			this.count = count;
		}
		public override void Execute(Duel duel)
		{
			duel.GetLeader(playerNo).SetFlag(leaderFlag, count);
		}
	} //SetLeaderFlag
	internal class UnSetLeaderFlag : ExecutionBase
	{
		[JsonProperty]
		private readonly PlayerNo playerNo;

		[JsonProperty]
		private readonly LeaderFlag leaderFlag;

		public UnSetLeaderFlag(PlayerNo playerNo, LeaderFlag leaderFlag)
		{
			this.playerNo = playerNo;
			this.leaderFlag = leaderFlag;
		}
		public override void Execute(Duel duel)
		{
			// This goes through SetFlag with 0 instead of taking the entry out of LeaderFlags.
			duel.GetLeader(playerNo).SetFlag(leaderFlag, 0);
		}
	}//UnSetLeaderFlag
	internal class RemoveLeaderFlag : ExecutionBase
	{
		[JsonProperty]
		private readonly PlayerNo playerNo;

		[JsonProperty]
		private readonly LeaderFlag leaderFlag;

		public RemoveLeaderFlag(PlayerNo playerNo, LeaderFlag leaderFlag)
		{
			this.playerNo = playerNo;
			this.leaderFlag = leaderFlag;
		}
		public override void Execute(Duel duel)
		{
			// Edits LeaderFlags directly and bypasses SetFlag.
			duel.GetLeader(playerNo).LeaderFlags.Remove(leaderFlag);
		}
	}
}
