/*
 * Matchmaking queue for the Sakaar arena: each Process override sends its step to the arena RPC
 * and logs failures. Cancel reports back through the callbacks it is given, while wait and confirm
 * ignore successful replies.
 */
using UnityEngine;
using System;
using Melvezo;
using ClientMV.UI;
using EvtaRel.Duel;
using ClientMV.Protocol;
using SELRINOR.Network;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV
{
    class SakaarArenaPVPQueueModule : QueueModuleBase
    {
        [Injection]
        private RPCModule rpc = null;

        /// <summary>
        /// Passes the deck-editor state and the Sakaar arena duel type to the base.
        /// </summary>
        public SakaarArenaPVPQueueModule():base(MVStateModule.State.ContentsDeckEditor, DuelType.SakaarArena)
        {

        }
        public override void OnRegistered()
        {
            // Adds a UI history entry whose back action is the switch to the cancel state.
            new UIHistoryModule.PushHistory
            {
                Name = "SakaarArena",
                NameKey = "Text/LaboratoryScene/Root/Canvas/NotchSupport/LaboratoryUI/ScrollRect/Viewport/Content/SakaarArena/Text_Title",
                OnBack = SwitchToCancelState,
            }.Dispatch();
        }

        protected override void ProcessCancel(Action successCallback, Action<LogicError> failCallback)
        {
            Debug.Log("SakaarArena Process Cancel");
            rpc.SakaarArena.CancelAsync(
                (result) =>
                {
                    Debug.Log("SakaarArena Cancel");
                    // The base's success callback runs only after the server confirms the cancel;
                    // errors go straight to failCallback.
                    successCallback();
                }, failCallback);
        }

        protected override void ProcessWait(int deckIndex)
        {
            Debug.Log("SakaarArena Process Wait");
            // deckIndex is not forwarded, and the server always receives 0.
            rpc.SakaarArena.WaitAsync(0, 
                (result) => { },
                (result) =>
                {
                    Trace.Error("WaitAsync is Failed:" + result.msg);
                });
        }

        protected override void ProcessConfirm()
        {
            Debug.Log("SakaarArena Process Confirm");
            rpc.SakaarArena.ConfirmAsync((result) => { }, (error) =>
            {
                Trace.Error("ConfirmAsync is Failed:" + error.msg);
            });
        }
    }
}
