/*
 * Ends a random PVP duel by sending the duel's finish record to the InstantPVP service and passing
 * the outcome to the caller's callbacks. clientResult itself is not sent. On failure the failed
 * callback runs before the error is logged.
 */
using Melvezo;
using SELRINOR.Network;
using Sirenix.OdinInspector;
using UnityEngine;
using Silvervine.Client.NET;
using ClientMV.DuelScene;
using System;
using EvtaRel.Duel.Action;
using ClientMV.Protocol;
using ClientMV.Sound;
using EvtaRel;
using EvtaRel.Duel;

namespace ClientMV
{
    class RandomPvpModule : PvpModule
    {
        public override void Finish(PVPResult clientResult, System.Action success, System.Action failed)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.InstantPVP.FinishDuelAsync(
                Duel.CreateFinishRecord(),
                (ClientMV.Protocol.InstantPVP_FinishDuel.Ret result) =>
                {
                    success();
                },
                (LogicError result) =>
                {
                    failed();
                    Trace.Error("FinishDuelAsync is Failed:" + result.msg);
                });

            return;
        }
    }
}
