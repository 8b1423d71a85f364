/*
 * Ends a friend duel by telling the FriendPVP service it is finished and passing the outcome to
 * the caller's callbacks. The result computed on the client is not sent. On failure the caller's
 * failed callback runs first, and then the error is logged.
 */
using Melvezo;
using SELRINOR.Network;
using Sirenix.OdinInspector;
using UnityEngine;
using Silvervine;
using Silvervine.Client.NET;
using ClientMV.DuelScene;
using System;
using ClientMV.UI;
using EvtaRel.Duel.Action;
using ClientMV.DeckEditor;
using ClientMV.Protocol;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using Newtonsoft.Json;

namespace ClientMV
{
    class FriendPvpModule : PvpModule
    {
        public override void Finish(PVPResult clientResult, System.Action success, System.Action failed)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.FriendPVP.FinishDuelAsync(
                (FriendPVP_FinishDuel.Ret result) =>
                {
                    success();
                },
                (LogicError result) =>
                {
                    failed();
                    Trace.Error("FinishDuelAsync is Failed:" + result.msg);
                });
        }
    }
}
