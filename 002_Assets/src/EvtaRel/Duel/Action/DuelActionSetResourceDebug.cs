/*
 * Action allowed only when IsDebugUsable. It sets a player's resource count to a fixed value
 * through one SetPlayerResourceCount execution.
 */
using System.Collections.Generic;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Action
{
	/// <summary>
	/// 플레이어의 자원 수를 resourceCount 로 맞춘다 (시나리오/개발용).
	/// </summary>
	public class DuelActionSetResourceDebug : DuelActionBase
	{
		[JsonProperty]
		private readonly int resourceCount;

		public DuelActionSetResourceDebug(PlayerNo playerNo, int resourceCount) : base(playerNo)
		{
			this.resourceCount = resourceCount;
		}

		public override bool Validate(Duel duel)
		{
			return duel.IsDebugUsable;
		}

		public override List<IExecution> Process(Duel duel)
		{
			var executions = new List<IExecution>();

			var player = duel.GetPlayer(this.playerNo);
			// The third argument is the change from the current count. Setting 5 when the player
			// has 2 passes 3, and setting 0 from 4 passes -4.
			executions.Add(new SetPlayerResourceCount(this.playerNo, this.resourceCount, this.resourceCount - player.ResourceCount, -1, false));

			return executions;
		}
	}
}
