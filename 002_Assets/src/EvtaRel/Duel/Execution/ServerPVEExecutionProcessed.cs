/*
 * An execution that only carries a player number for serialization; Execute leaves the duel
 * unchanged.
 */
using EvtaRel.Data;
using Melvezo;
using Newtonsoft.Json;

namespace EvtaRel.Duel.Execution
{
	internal class ServerPVEExecutionProcessed : ExecutionBase
	{
		[JsonProperty]
		private readonly PlayerNo playerNo;

		public ServerPVEExecutionProcessed(PlayerNo playerNo)
		{
			this.playerNo = playerNo;
		}

		public override void Execute(Duel duel)
		{
        }

	}
}
