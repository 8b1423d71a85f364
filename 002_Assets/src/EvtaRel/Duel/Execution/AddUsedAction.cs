/*
 * A serialized duel step that, when executed, stores the given LastUsedAction on the player for
 * playerNo, replacing any earlier value. It stores the same reference rather than a clone.
 */
using IxmeZa;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
	/// <summary>
	/// PlayerのLastUsedActionに値を設定する。
	/// </summary>
	internal class AddUsedAction : ExecutionBase {
		[JsonProperty]
		readonly PlayerNo playerNo;
		[JsonProperty]
		readonly LastUsedAction usedAction;

		public AddUsedAction(PlayerNo playerNo, LastUsedAction usedAction) {
			this.playerNo = playerNo;
			this.usedAction = usedAction;
		}

		public override void Execute(Duel duel) {
			Player player = duel.GetPlayer(playerNo);
			player.LastUsedAction = usedAction;
		}
	}
}
