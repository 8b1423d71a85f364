/*
 * Records the type of action a player last used, an optional card id, and a mutable IsChecked
 * flag. Clone copies all three values into a new instance.
 */
using System;
using IxmeZa;
using Newtonsoft.Json;

namespace EvtaRel.Duel {
	public class LastUsedAction : ICloneable {
		[JsonProperty]
		public LastUsedActionType ActionType { get; private set; }
		[JsonProperty]
		public int? UsedCardId { get; private set; }
		[JsonProperty]
		public bool IsChecked { get; set; }

		public LastUsedAction(LastUsedActionType actionType, int? usedCardId) {
			ActionType = actionType;
			UsedCardId = usedCardId;
		}

		public object Clone() {
			return new LastUsedAction(ActionType, UsedCardId) { IsChecked = IsChecked };
		}
	}
}
