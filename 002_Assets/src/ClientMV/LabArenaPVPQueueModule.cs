/*
 * Drives the Lab Arena matchmaking queue. The base class receives the deck-editor state and the
 * LabArena duel type, and these overrides send the cancel, wait and confirm requests. Registering
 * the module pushes a UI history entry so that going back runs SwitchToCancelState.
 */
using System;
using EvtaRel;
using Melvezo;
using UnityEngine;

using ClientMV.Protocol;
using SELRINOR.Network;
using ClientMV.UI;

namespace ClientMV
{
    class LabArenaPVPQueueModule : QueueModuleBase 
	{
        [Injection] RPCModule rpc;

        /// <summary>
        /// Passes the deck-editor state and the LabArena duel type to the queue base.
        /// </summary>
        public LabArenaPVPQueueModule() : base(MVStateModule.State.ContentsDeckEditor, EvtaRel.Duel.DuelType.LabArena)
        {
        }

        public override void OnRegistered()
        {
            // The back action of this history entry is SwitchToCancelState, tying the back button
            // to the queue's cancel flow.
            new UIHistoryModule.PushHistory
            {
                Name = "LabArena",
                NameKey = "Text/UIHistory/UIHistoryData/Name/LabArena",
                OnBack = SwitchToCancelState
            }.Dispatch();
        }

        protected override void ProcessCancel(Action successCallback, Action<LogicError> failCallback)
        {
            Debug.Log("LabArena Process Cancel");
            // failCallback is passed directly, so the base receives the LogicError unchanged.
            rpc.LabArena.CancelAsync((LabArena_Cancel.Ret result) =>
            {
                Debug.Log("LabArena Cancel");
                successCallback();
            }, failCallback);
        }

        protected override void ProcessWait(int deckIndex)
        {
            Debug.Log("LabArena Process Wait");
            // The server reply is ignored here; only a failure is logged.
            rpc.LabArena.WaitAsync((LabArena_Wait.Ret result) => 
            {
            },
            (LogicError result) =>
            {
                Trace.Error("WaitAsync is Failed:"+result.msg);
            });
        }

        protected override void ProcessConfirm()
        {
            Debug.Log("LabArena Process Confirm");
            // As with Wait, success does nothing and a failure is only logged.
            rpc.LabArena.ConfirmAsync((LabArena_Confirm.Ret result) => 
            {
            },
            (LogicError result) =>
            {
                Trace.Error("ConfirmAsync is Failed:" + result.msg);
            });
        }
	}
}
