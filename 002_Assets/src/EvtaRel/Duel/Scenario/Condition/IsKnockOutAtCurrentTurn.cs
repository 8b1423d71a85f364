/*
 * Scenario condition that passes when the player's knock-out log for the current turn has exactly
 * Count entries.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsKnockOutAtCurrentTurn : ICondition
	{
		[JsonProperty]
		public PlayerNo PlayerNo;

		[JsonProperty]
		public int Count;

		public IsKnockOutAtCurrentTurn()
		{
		}

		public bool Check(Duel duel)
		{
			var player = duel.GetPlayer (PlayerNo);
			var actionLogList = player.GetActionLogList (ActionLogType.KnockOut, duel.Turn);

			// Count 0 passes only on a turn with no knock-outs.
			return actionLogList.Count == Count;
		}
	}
}
