/*
 * Runs a ranking PVE duel against the server: each accepted duel action is serialized to JSON and
 * sent by name to the PVP room. Finishing records the duel type locally and then submits the
 * duel's finish record to the ranking PVP endpoint.
 */
using System;
using ClientMV.Protocol;
using ClientMV.UI.Modal;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Action;
using Melvezo;
using SELRINOR.Network;
using Newtonsoft.Json;
using ClientMV.DuelScene;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV
{
    internal class RankingPVEModule : ServerPveModule
    {
        public RankingPVEModule()
        {
        }

        public override void StartDuel()
        {
            AddStartDuelAction();
        }
        
        public override void AddDuelAction(IDuelAction action)
        {
            // Actions are dropped when no duel exists or when it has already ended.
            if (this.Duel == null || this.Duel.IsDuelEnd)
                return;
            
            //DuelStarted 전에는 DuelActionStartDuel 만 보낸다
            if (this.Duel.HasFlag(DuelFlag.DuelStarted) || action is DuelActionStartDuel)
            {
                var actionName = action.GetActionName();
                var actionData = JsonConvert.SerializeObject(action);
            
                var rpc = GameSystem.FindModule<RPCModule>();
                // The success response is ignored; a failed send is only logged and the action is
                // not resent.
                rpc.PVPRoom.AddDuelActionAsync(actionName, actionData, (result =>
                {
                }), (result =>
                {
                    Trace.Error("AddDuelActionAsync is Failed:" + result.msg);
                }));
            }
        }   

        public override void Finish(PVPResult clientResult, Action success, Action failed)
        {
            var endModule = GameSystem.FindModule<DuelSceneEndModule>();
            // The result type is recorded before the RPC, so it is stored even when finishing
            // fails.
            endModule.RecordLastPvpResult(DuelType.RankingPVE);
                        
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.RankingPVP.FinishDuelAsync(Duel.CreateFinishRecord(), result =>
                {
                    success();
                }
                , result =>
                {
                    // failed runs before the error is logged.
                    failed();
                    Trace.Error("FinishDuelAsync is Failed:" + result.msg);
                });
        }
    }
}
