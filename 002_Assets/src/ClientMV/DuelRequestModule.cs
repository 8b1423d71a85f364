/*
 * Handles friend duel invitations on the client: sending, accepting, rejecting and cancelling each
 * go through a FriendPVP RPC call. Every success callback is invoked with true, and failures pass
 * on the server's message. Sending and accepting first open the deck-select popup and use
 * DeckModule's current deck index once the player selects. Incoming invites arrive through
 * handlers: an invite is auto-rejected while the client is in the Duel state and otherwise shown
 * as an accept/decline dialogue. Accepted or rejected replies to the player's own invite start a
 * PVP duel or show a popup.
 */
using System;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.UI.Modal;
using static ClientMV.UI.Modal.ModalModule;
using EvtaRel.Duel;
using Melvezo;
using SELRINOR.Network;
using UnityEngine;

namespace ClientMV
{
    class DuelRequestModule : Module
    {
        /// <summary>
        /// Set only by OnNewDuelInvited and read when deck selection is cancelled during
        /// acceptance, so it holds the most recent inviter's name.
        /// </summary>
        private string friendName;

        /// <summary>
        /// 듀얼 여부 체크 요청
        /// </summary>
        public void SendDuelRequest(long targetUserId, Action<bool> successCallback, Action<string> failCallback)
        {
            new OpenDeckSelectPopup()
            {
                OnClickSelect = () =>
                {
                    var rpc = GameSystem.FindModule<RPCModule>();
                    var nowDeck = GameSystem.FindModule<DeckModule>();
                    // The invite carries String.Empty as its third argument and the deck index
                    // read at click time, not when SendDuelRequest was called.
                    rpc.FriendPVP.InviteDuelAsync(ClientMV.Protocol.DuelType.Friend, targetUserId, String.Empty, nowDeck.CurrentDeckIndex,
                        (ClientMV.Protocol.FriendPVP_InviteDuel.Ret result) => { successCallback(true); },
                        (result) =>
                        {
                            // 서버에서 실패시 쓸 PopUP 메세지
                            new ShowErrorPopupMessage
                                {
                                    // The popup uses a fixed localize path and reason whatever the
                                    // server returned; the server's message reaches only
                                    // failCallback.
                                    LocalizePath = "Text/DuelRequest/Popup/Error/",
                                    FailReason = "INVITER_INVITING_OTHER_USER"
                                }
                                .Dispatch();
                            failCallback(result.msg);
                        });
                }
            }.Dispatch();
        }

        // 약속 신청 거절
        public void RejectDuelRequest(long inviterUserId, Action<bool> successCallback, Action<string> failCallback)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.FriendPVP.RejectDuelAsync(inviterUserId, 
                (ClientMV.Protocol.FriendPVP_RejectDuel.Ret result) => { successCallback(true); },
                (result) => { failCallback(result.msg); }
            );
        }

        // 약속 신청 취소
        public void CancelInvitationRequest(Action<bool> successCallback, Action<string> failCallback)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.FriendPVP.CancelInvitationAsync(
                (ClientMV.Protocol.FriendPVP_CancelInvitation.Ret result) => { successCallback(true); },
                (result) => { failCallback(result.msg); }
            );
        }

        // 듀얼 수락
        public void AcceptDuelRequest(long inviterUserId, Action<bool> successCallback, Action<string> failCallback)
        {
            new OpenDeckSelectPopup()
            {
                OnClickSelect = () =>
                {
                    var rpc = GameSystem.FindModule<RPCModule>();
                    var nowDeck = GameSystem.FindModule<DeckModule>();
                    rpc.FriendPVP.AcceptDuelAsync(inviterUserId, nowDeck.CurrentDeckIndex,
                        (ClientMV.Protocol.FriendPVP_AcceptDuel.Ret result) => { successCallback(true); },
                        (result) => { failCallback(result.msg); });
                },
                OnClickCancel = () =>
                {
                    // Cancelling deck selection reopens the accept/decline dialogue instead of
                    // declining. Confirming there calls AcceptDuelRequest again, which reopens
                    // deck selection, so the player can loop until a deck is chosen or the invite
                    // is declined.
                    string description = string.Format(DB.LocalizationDataRepository.TranslateText("Text/Popup/DuelRequest"), friendName);
                    new OpenDialogueMessage()
                    {
                        Description = description,
                        // 수락
                        ConfirmText = DB.LocalizationDataRepository.TranslateText("Text/Button/Accept"),
                        // 거절
                        CancelText = DB.LocalizationDataRepository.TranslateText("Text/Button/Decline"),
                        OnConfirmAction = () =>
                        {
                            // The outer callbacks are not forwarded here; this retry only logs its
                            // own outcome.
                            AcceptDuelRequest(inviterUserId, (bool isSuccess) => { Debug.Log("듀얼 수락 성공"); },
                            (string failReason) => { Debug.Log("듀얼 수락 실패 : " + failReason); });
                        },
                        OnCancelAction = () =>
                        {
                            RejectDuelRequest(inviterUserId, (bool isSuccess) => { Debug.Log("듀얼 거절 성공"); },
                                (string failReason) => { Debug.Log("듀얼 거절 실패 : " + failReason); });
                        },
                    }.Dispatch();
                }
            }.Dispatch();
        }

        // 내 결투 신청 됨.
        [Handler]
        void OnNewDuelInvited(FriendPVPInvitedMessage message)
        {
            var currentState = GameSystem.FindModule<MVStateModule>();
            // While a duel is in progress the invite is declined automatically and no dialogue is
            // shown.
            if (currentState.CurrentState == MVStateModule.State.Duel)
            {
                RejectDuelRequest(message.Id, (bool isSuccess) =>
                {
                    Debug.Log("듀얼 거절 성공");
                }, (string failReason) =>
                {
                    Debug.Log("듀얼 거절 실패 : " + failReason);
                });
            }
            else
            {
                string description = string.Format(DB.LocalizationDataRepository.TranslateText("Text/Popup/DuelRequest"), message.Name);
                // Stored so the deck-select cancel path in AcceptDuelRequest can rebuild the same
                // dialogue text.
                friendName = message.Name;
                new OpenDialogueMessage()
                {
                    Description = description,
                    ConfirmText = DB.LocalizationDataRepository.TranslateText("Text/Button/Accept"),
                    CancelText = DB.LocalizationDataRepository.TranslateText("Text/Button/Decline"),
                    OnConfirmAction = () => {
                        AcceptDuelRequest(message.Id, (bool isSuccess) =>
                        {
                            Debug.Log("듀얼 수락 성공");
                        }, (string failReason) =>
                        {
                            // Unlike the decline path, an accept failure is shown to the player in
                            // a confirm-only dialogue as well as logged.
                            new OpenDialogueMessage()
                            {
                                Description = DB.LocalizationDataRepository.TranslateText("Text/Friend/Popup/InvitationAcceptionFail"),
                                ConfirmText = DB.LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                            }.Dispatch();

                            Debug.Log("듀얼 수락 실패 : " + failReason);
                        });
                    },
                    OnCancelAction = ()=>
                    {
                        RejectDuelRequest(message.Id, (bool isSuccess) =>
                        {
                            Debug.Log("듀얼 거절 성공");
                        }, (string failReason) =>
                        {
                            Debug.Log("듀얼 거절 실패 : " + failReason);
                        });
                    },
                }.Dispatch();
            }
        }

        // 내가 신청한 결투가 수락되었다. 바로 듀얼 씬으로 이동해야 한다.
        [Handler]
        void OnDuelNewAcceptedDuel(FriendPVPAcceptedMessage message)
        {
            var roomInfo = message.RoomInfo;
            // The room info and serialized duel from the message are passed straight to the
            // factory to build a FriendPVP duel.
            DuelFactory.CreatePvpDuel(DuelType.FriendPVP, roomInfo, message.SerializedDuel);
        }

        // 내가 신청한 결투가 거절됐다. 팝업을 띄워줘야 한다.
        [Handler]
        void OnDuelNewRejectedDuel(FriendPVPRejectedMessage message)
        {
            // Only a popup is shown; no request is sent and no state in this module changes.
            new DuelRequestPopup.RejectDuel().Dispatch();
        }
    }
}
