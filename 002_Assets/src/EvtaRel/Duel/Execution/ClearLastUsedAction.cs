/*
 * A serialized duel step that sets the last used action of the player for playerNo to null when
 * executed.
 */
using IxmeZa;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution {
	public class ClearLastUsedAction : ExecutionBase {
		[JsonProperty]
		private PlayerNo playerNo;
		
		public ClearLastUsedAction(PlayerNo playerNo) {
			this.playerNo = playerNo;
		}
		
		public override void Execute(Duel duel) {
			Player player = duel.GetPlayer(playerNo);
			player.LastUsedAction = null;
		}
	}
}
