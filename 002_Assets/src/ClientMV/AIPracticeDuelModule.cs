/*
 * Ends an AI practice duel by sending the client result and the duel's finish record through the
 * RPC module's stage service. On success it calls success. On failure it logs the server message
 * and then calls failed.
 */
using System;
using ClientMV;
using Melvezo;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Data;
using SELRINOR.Network;
using IxmeZa;
using ClientMV.Presentation;
using ClientMV.Protocol;

namespace ClientMV
{
	internal class AIPracticeDuelModule : ScenarioDuelModule
	{
		public override void Finish(PVPResult clientResult, Action success, Action failed)
		{
			UnityEngine.Debug.Log("PVEEnd");
			var rpc = GameSystem.FindModule<RPCModule>();
			rpc.Stage.FinishAIPracticeAsync(clientResult, this.Duel.CreateFinishRecord(),
			result =>
			{
				success.Invoke();
			},
			result =>
			{
				Melvezo.Trace.Error("FinishAIPracticeAsync is Failed:" + result.msg);
				failed.Invoke();
			});
		}
	}
}
