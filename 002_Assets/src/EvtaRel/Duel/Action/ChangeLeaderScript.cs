/*
 * Debug action that replaces a player's leader with a freshly built leader of the given name.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;
using Sirenix.OdinInspector;

namespace EvtaRel.Duel.Action
{
	public class ChangeLeaderScript : DuelActionBase
	{
		[JsonProperty]
		private readonly string leaderName;

		[JsonProperty]
		private readonly bool leaderSkillUsable;

		[JsonProperty]
		private readonly Dictionary<string, string> paramters;

		/// <summary>
		/// Unlike the other fields this one is public, so it can also be read from outside the
		/// class.
		/// </summary>
		[JsonProperty]
		public readonly bool hasShot;

		[JsonProperty]
		private readonly string leaderDescKey;

		public ChangeLeaderScript(PlayerNo playerNo, string leaderName, bool leaderSkillUsable = true, Dictionary<string, string> paramters = null, bool hasShot = false, string leaderDescKey = "") : base(playerNo)
		{
			this.leaderName = leaderName;
			this.leaderSkillUsable = leaderSkillUsable;
			this.paramters = paramters;
			this.hasShot = hasShot;
			this.leaderDescKey = leaderDescKey;
		}

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			// The leader object is created while Process runs and passed into the ChangeLeader
			// execution, so each Process call builds a new instance.
			var leader = LeaderFactory.CreateLeader(this.leaderName, 0, this.leaderSkillUsable, null, this.paramters);
			// The leader is marked as a stage leader only when the duel type allows it and this
			// player has an AI player behind it; otherwise it is explicitly false.
			var isStageLeaderApear = duel.DuelType.IsStageLeaderApear() && duel.GetAIPlayer(this.playerNo) != null;
			leader.IsStageLeader = isStageLeaderApear;
			var executions = new List<IExecution>();
			executions.Add(new ChangeLeader(this.playerNo, this.leaderName, leader, this.hasShot, this.leaderDescKey));
			return executions;
		}
	}
}
