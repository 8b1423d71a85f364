/*
 * Runs an arena duel as a server PVE duel. Starting only adds the start-duel action. Finishing
 * reports the result and finish record as an Advanced challenge, then invokes success or failed.
 */
using System;

namespace ClientMV
{
	internal class ArenaDuelModule : ServerPveModule
	{
		public override void StartDuel()
		{
			AddStartDuelAction();
		}

		public override void Finish(Protocol.PVPResult clientResult, Action success, Action failed)
		{
			var rpc = Melvezo.GameSystem.FindModule<SELRINOR.Network.RPCModule>();
			rpc.Challenge.FinishDuelAsync(EvtaRel.ChallengeType.Advanced, clientResult, Duel.CreateFinishRecord(), 
			result =>
			{
				success.Invoke();
			},
			result =>
			{
				Melvezo.Trace.Error("FinishDuelAsync is Failed:" + result.msg);
				failed.Invoke();
			});
		}
	}
}
