/*
 * Runs Elimination duels by building an EliminationDuel instead of the base Duel. It starts the
 * duel with a single EliminationStartDuel action and reports the result through the Elimination
 * RPC.
 */
using System;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using static Melvezo.GameSystem;
using ClientMV.DuelScene;
using ClientMV.Data;
using Melvezo;
using SELRINOR.Network;

namespace ClientMV.DuelScene
{
    internal class EliminationDuelModule : ServerPveModule
    {
        public override void CreateDuel(DuelParameter duelParameter)
        {
            var battleConfig = BattleConfigFactory.CreateBattleConfig(duelParameter.Type, duelParameter.stageID);
            // Takes the same inputs as the base CreateDuel; only the concrete duel type differs.
            Duel = new EliminationDuel(duelParameter,
                DB.CardDataRepository,
                DB.TriggerDataRepository,
                DB.SynergyDataRepository,
                new CardLevelEnhanceTable(ClientMV.Data.DB.CardLevelEnhanceDataRepository.EnhanceTable),
                new TurnByCosmicFragmentTable(ClientMV.Data.DB.CosmicFragmentDropRatioDataRepository.Table), 
                battleConfig,DropRewardHelper.CreateDropRewardCount(duelParameter.Type));
        }

        public override void Finish(Protocol.PVPResult result, Action success, Action failed)
        {
            // The finish record is taken before the RPC, so the server receives the duel state as
            // it is at finish time.
            var finishRecord = Duel.CreateFinishRecord();
            RPCModule rpc = FindModule<RPCModule>();
            rpc.Elimination.FinishAsync(result, finishRecord, 
                (ret) =>
                {
                    success();
                },
                (error) =>
                {
                    // failed runs before the error is logged, and neither callback receives the
                    // error details.
                    failed();
                    Trace.Error("Elimination.FinishAsync() is Failed: " + error.msg);
                });
        }

        public override void StartDuel()
        {
            // Replaces the base StartDuel entirely, so InitializeDrawMyHand is not called in this
            // mode.
            DuelActionBase start = new EliminationStartDuel(Duel.MyPlayerNo);
            AddDuelAction(start);
        }
    }
}
