using System;
using ClientMV.DuelScene;
using ClientMV.Protocol;
using Melvezo;
using SELRINOR.Network;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV
{
	// The ranked blitz duel against the server's AI (DuelType.BlitzServerPVE, started by BlitzDuelRankingManagerModule.StartServerPVE through BlitzPVP.StartAI):
	// it is played as the blitz PvP duel, and finishes through BlitzPVP as the ranked PvE duel does through RankingPVP.
	internal class BlitzRankServerPVEModule : BlitzPvpModule
	{
		public override void Finish(PVPResult clientResult, Action success, Action failed)
		{
			var endModule = GameSystem.FindModule<DuelSceneEndModule>();
			endModule.RecordLastPvpResult(DuelType.BlitzServerPVE);

			var rpc = GameSystem.FindModule<RPCModule>();
			rpc.BlitzPVP.FinishDuelAsync(Duel.CreateFinishRecord(), result =>
				{
					success();
				}
				, result =>
				{
					failed();
					Trace.Error("FinishDuelAsync is Failed:" + result.msg);
				});
		}
	}
}
