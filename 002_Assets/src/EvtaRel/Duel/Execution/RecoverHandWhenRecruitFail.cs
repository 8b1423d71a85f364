/*
 * Serializable duel execution that records a player and a card id; its Execute makes no change to
 * the duel.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
	public class RecoverHandWhenRecruitFail : ExecutionBase
	{
		[JsonProperty]
		public readonly PlayerNo PlayerNo;
        [JsonProperty]
		public readonly int CardId;
        
        [JsonConstructor]
		public RecoverHandWhenRecruitFail(PlayerNo playerNo, int cardId)
		{
			this.PlayerNo = playerNo;
            this.CardId = cardId;
		}

		public override void Execute(Duel duel)
		{
		}
	}
}
