/*
 * Finishes a ranking PVP duel: the result type is recorded locally, then the duel's finish record
 * goes to the ranking-arena endpoint when the stored season counts as a competition arena and to
 * the ranking PVP endpoint otherwise, calling success or failed with the outcome.
 */
using System;
using ClientMV.DuelScene;
using ClientMV.UI;

namespace ClientMV
{
    using ClientMV.UI.Modal;
    using EvtaRel;
    using EvtaRel.Duel;
    using EvtaRel.Duel.Action;
    using Melvezo;
    using SELRINOR.Network;
    using Newtonsoft.Json;

    internal class RankingPVPModule : PvpModule
    {
        public RankingPVPModule()
        {
        }

        public override void Finish(ClientMV.Protocol.PVPResult clientResult, Action success, Action failed)
        {
            var endModule = GameSystem.FindModule<DuelSceneEndModule>();
            // Recorded before either RPC, so it is kept even if submitting fails.
            endModule.RecordLastPvpResult(DuelType.RankingPVP);

            var rankingArenaModule = GameSystem.FindModule<RankingArenaModule>();
            // The endpoint choice rests on RankingArenaModule reading the user's locally stored
            // season record, with no server call.
            if (rankingArenaModule.IsCompetitionArena())
            {
                var rpc = GameSystem.FindModule<RPCModule>();
                rpc.RankingArena.FinishDuelAsync(Duel.CreateFinishRecord(), result =>
                    {
                        success();
                    }
                    , result =>
                    {
                        // In both branches failed runs before the error is logged.
                        failed();
                        Trace.Error("FinishDuelAsync is Failed:" + result.msg);
                    });
            }
            else
            {
                var rpc = GameSystem.FindModule<RPCModule>();
                rpc.RankingPVP.FinishDuelAsync(Duel.CreateFinishRecord(), result =>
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
}
