using Melvezo;
using SELRINOR.Network;
using Silvervine.GameLibrary;
using Sirenix.OdinInspector;
using UnityEngine;
using ClientMV.RewardType;
using Silvervine;
using Silvervine.Client.NET;
using ClientMV.DuelScene;
using System;
using EvtaRel.ProtocolST;
using ClientMV.Consts;
using ClientMV.UI;
using EvtaRel.Duel.Action;
using ClientMV.DeckEditor;
using ClientMV.Protocol;
using ClientMV.Networks;
using EvtaRel;
using EvtaRel.Duel;
using EvtaRel.Duel.Execution;
using MVLab.Extensions;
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
