/*
 * A serialized duel step that assigns lastUsedAction to the player for playerNo when executed. Its
 * code matches AddUsedAction, and it shares the stored object instead of cloning it.
 */
using IxmeZa;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
	/// <summary>
	/// PlayerのLastUsedActionに値を設定する。
	/// </summary>
	internal class SetPlayerLastUsedAction : ExecutionBase {
		[JsonProperty]
		readonly PlayerNo playerNo;
		[JsonProperty]
		readonly LastUsedAction lastUsedAction;

		public SetPlayerLastUsedAction(PlayerNo playerNo, LastUsedAction lastUsedAction) {
			this.playerNo = playerNo;
			this.lastUsedAction = lastUsedAction;
		}

		public override void Execute(Duel duel) {
			Player player = duel.GetPlayer(playerNo);
			player.LastUsedAction = lastUsedAction;
		}
	}
}
