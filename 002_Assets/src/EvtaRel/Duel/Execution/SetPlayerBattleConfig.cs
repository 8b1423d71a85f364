/*
 * Duel execution, serialized through its private fields, that looks up one player and replaces
 * that player's BattleConfig with the stored map from setting names to flags.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
	internal class SetPlayerBattleConfig : ExecutionBase
	{
		[JsonProperty]
		private readonly PlayerNo playerNo;

		[JsonProperty]
		private readonly Dictionary<string, bool> battleConfig;

		public SetPlayerBattleConfig(
			PlayerNo playerNo,
			Dictionary<string, bool> battleConfig)
		{
			this.playerNo = playerNo;
			this.battleConfig = battleConfig;
		}

		public override void Execute(Duel duel)
		{
			var player = duel.GetPlayer(playerNo);
			player.BattleConfig = battleConfig;
		}
	}
}
