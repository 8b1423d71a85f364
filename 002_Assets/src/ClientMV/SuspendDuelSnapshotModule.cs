/*
 * Handles the prompt to continue a suspended duel. ShowSnapShotModal records whether the duel is
 * PVE and opens a confirm/cancel dialogue; for PVP it does so only after the server reports the
 * room's duel type. The stored flag then decides which branch the confirm and cancel handlers
 * take. Confirming reloads the local snapshot for PVE or resumes the server duel for PVP.
 * Cancelling returns to the main menu, then deletes the local snapshot for PVE, or for PVP
 * rebuilds the server duel, concedes it and reports the finished duel for its duel type.
 */
using System;

using SELRINOR.Network;
using EvtaRel.Duel;
using ClientMV.UI.Modal;
using ClientMV.Protocol;
using ClientMV.DuelScene;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.UI;
using DuelType = ClientMV.Protocol.DuelType;

namespace ClientMV
{
    /// <summary>
    /// 이어하기 모달 관련 처리 모듈
    /// </summary>
    class SuspendDuelModule : Melvezo.Module
    {
        [Melvezo.Injection] ServerDataModule serverData;

        /// <summary>
        /// PVE 여부
        /// </summary>
        bool isPVE;

        static Action<LogicError> onCrashedActInArenaAction;
        static Action onCommonErrorAction;
        static Action onClosedVersionAction;
        static Action<LogicError> onFetchFailedProfileAction;
        /// <summary>
        /// RoomId로 DuelType, DuelMode 조회
        /// </summary>
        public void ShowSnapShotModal(bool isPVE)
        {
            // Stored in a field because the dialogue handlers run later and read it. A second call
            // before the player answers overwrites it.
            this.isPVE = isPVE;
            var description = string.Empty;
            if (isPVE)
            {
                description = LocalizationDataRepository.TranslateText("Text/StartScene/Root/LoadSuspendDuelCanvas/Window/Title/54A1D738");
                var msg = new ModalModule.OpenDialogueMessage();
                msg.Description = description;
                msg.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                msg.CancelText = LocalizationDataRepository.TranslateText("Text/Button/Cancel");
                msg.OnConfirmAction = OnLoadSuspendedDuel;
                msg.OnCancelAction = OnCancelSuspendedDuel;
                msg.Dispatch();
            }
            else
            {
                var rpc = Melvezo.GameSystem.FindModule<RPCModule>();
                // The failure callback is empty, so if fetching room info fails, no dialogue
                // appears and the duel is neither resumed nor cancelled.
                rpc.PVPRoom.GetPVPRoomBasicInfoAsync(result =>
                {
                    var duelType = result.roomInfo.duelType;
                    // Arena rooms reuse the same description key as PVE; every other PVP duel type
                    // gets the other text.
                    if(duelType == DuelType.Arena)
                    {
                        description = LocalizationDataRepository.TranslateText("Text/StartScene/Root/LoadSuspendDuelCanvas/Window/Title/54A1D738");
                    }
                    else
                    {
                        description = LocalizationDataRepository.TranslateText("Text/StartScene/Root/LoadSuspendDuelCanvas/Window/Description/22930BBE");
                    }
                    var msg = new ModalModule.OpenDialogueMessage();
                    msg.Description = description;
                    msg.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                    msg.CancelText = LocalizationDataRepository.TranslateText("Text/Button/Cancel");
                    msg.OnConfirmAction = OnLoadSuspendedDuel;
                    msg.OnCancelAction = OnCancelSuspendedDuel;
                    msg.Dispatch();
                },
                result => { });
            }
        }

        /// <summary>
        /// 이어하기 Cancel 시 PVE, PVP으로 구분 후 처리
        /// </summary>
        void OnCancelSuspendedDuel()
        {
            // Both branches first dispatch a placement message and switch to the main menu state,
            // before any cleanup runs.
            var msg = new Melvezo.ToyModule.CreateTapjoyPlacement();
            msg.placementID = "EnterLobby1";
            msg.Dispatch();
            new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
            if (isPVE) //PVE 일 경우
            {
                // Any exception from reading the snapshot or looking up the stage still leads to
                // DeleteData in the catch.
                try
                {
                    var duel = DuelSnapshot.GetDuel();
                    if(duel.DuelType == EvtaRel.Duel.DuelParameter.DuelType.SpecialMission)
                    {
                        var stageDifficulty = ClientMV.Data.DB.SpecialMissionDataManager.GetStageDifficultyByID(duel.StageID);
                        var module = Melvezo.GameSystem.FindModule<StoryModule>();
                        // Only SpecialMission snapshots notify the story module, and a failure of
                        // this cancel is only logged.
                        module.Cancel(DuelParameter.DuelType.SpecialMission, stageDifficulty, null,
                            () => {},
                            () => 
                            {
                                Melvezo.Trace.Error($"StoryModule.CancelStory() is Failed");
                            });
                    }
                    DuelSnapshot.DeleteData();
                }
                catch(Exception)
                {
                    DuelSnapshot.DeleteData();
                }
            }
            else //PVP일 경우
            {
                var rpc = Melvezo.GameSystem.FindModule<RPCModule>();
                // The rebuilt duel is used only to build the finish record in FinishPVPDuel after
                // conceding.
                rpc.PVPRoom.ResumeDuelAsync(result =>
                {
                    var duel = DuelFactory.DeserializePvpDuel(result.serializedDuel,
                        DB.CardDataRepository, DB.TriggerDataRepository, new CardLevelEnhanceTable(DB.CardLevelEnhanceDataRepository.EnhanceTable));
                    rpc.PVPRoom.ConcedeAsync(concedeResult =>
                    {
                        FinishPVPDuel(duel);
                    },
                    concedeResult =>
                    {
                        // A concede that fails because the duel is already over still reports the
                        // finish. Any other concede failure ends here without logging.
                        if(concedeResult.msg == "ALREADY_FINISHED")
                        {
                            FinishPVPDuel(duel);
                        }
                    });
                },
                result =>
                {
                    Melvezo.Trace.Error($"ResumeDuelAsync is Failed:{result.msg}");
                });
            }
        }

        /// <summary>
        /// Asks the server for the room's duel type again and sends the matching finish call; on
        /// success, the returned user patch is applied to ServerDataModule. Friend duels send no
        /// finish record, Arena always reports an Advanced arena loss, and duel types not listed in
        /// the switch send nothing.
        /// </summary>
        void FinishPVPDuel(Duel duel)
        {
            var rpc = Melvezo.GameSystem.FindModule<RPCModule>();
            rpc.PVPRoom.GetPVPRoomBasicInfoAsync(result =>
            {
                switch (result.roomInfo.duelType)
                {
                    case DuelType.Instant:
                        rpc.InstantPVP.FinishDuelAsync(DuelFactory.CreateDuelFinishRecord(duel),
                        res =>
                        {
                            serverData.ApplyPatch(res.userPatch);
                        },
                        res => 
                        {
                            Melvezo.Trace.Error($"FinishDuelAsync is Failed:{res.msg}");
                        });
                        break;

                    case DuelType.Friend:
                        rpc.FriendPVP.FinishDuelAsync(res =>
                        {
                            serverData.ApplyPatch(res.userPatch);
                        },
                        res => 
                        {
                            Melvezo.Trace.Error($"FinishDuelAsync is Failed:{res.msg}");
                        });
                        break;

                    case DuelType.Ranking:
                    case DuelType.RankingAI:
                        rpc.RankingPVP.FinishDuelAsync(DuelFactory.CreateDuelFinishRecord(duel),
                        res =>
                        {
                            serverData.ApplyPatch(res.userPatch);
                        },
                        res => 
                        {
                            Melvezo.Trace.Error($"FinishDuelAsync is Failed:{res.msg}");
                        });
                        break;

                    case DuelType.Arena:
                        rpc.Arena.FinishDuelAsync(EvtaRel.ArenaType.Advanced, PVPResult.Lose, DuelFactory.CreateDuelFinishRecord(duel), res =>
                        {
                            serverData.ApplyPatch(res.userPatch);
                        },
                        res =>
                        {
                            Melvezo.Trace.Error($"FinishDuelAsync is Failed:{res.msg}");
                        });
                        break;
                }
            },
            result =>
            {
                Melvezo.Trace.Error($"GetPVPRoomBasicInfoAsync is Failed:{result.msg}");
            });
        }

        /// <summary>
        /// 이어하기에서 PVE, PVP 구분 후 처리
        /// </summary>
        void OnLoadSuspendedDuel()
        {
            if (isPVE) //PVE 일경우
            {
                // 듀얼 스냅샷 데이터는 게임 시작 전에 불러온다.
                DuelSnapshot.LoadJsonDuel();
            }
            else  // PVP일 경우
            {
                var rpc = Melvezo.GameSystem.FindModule<RPCModule>();
                // On success, ArenaModule.ReadMyInfo runs before ResumePVPDuel for every PVP duel
                // type, not only Arena.
                rpc.PVPRoom.ResumeDuelAsync(result =>
                {
                    var arenaModule = Melvezo.GameSystem.FindModule<ArenaModule>();
                    arenaModule.ReadMyInfo();
                    DuelFactory.ResumePVPDuel(result.serializedDuel, result.roomInfo, serverData.UserId);
                },
                result =>
                {
                    // A failed resume falls back to the cancel path, which for PVP calls
                    // ResumeDuelAsync again before conceding. The failure is logged after that
                    // call is issued.
                    OnCancelSuspendedDuel();
                    Melvezo.Trace.Error($"ResumeDuelAsync is Failed:{result.msg}");
                });
            }
        }
    }
}
