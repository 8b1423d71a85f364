/*
 * Drives the guild screen. It reacts to guild UI messages and server push messages, calls the
 * injected guild module for network actions, and turns the returned rows and user caches into
 * GuildDetailData and join-request lists that it sends to the guild tabs and popups. Most flows
 * run an account sync or a guild action first, then SyncGuildData (guild sync plus member online
 * status), then UpdateUI, which redraws whichever tab was last chosen. Every handler reads
 * MyGuildData, JoinRequestDataList and CardDonateDic, and these are rebuilt after each sync.
 * Request-style handlers reply on every path so the sender stops waiting.
 */
using Melvezo;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;
using ClientMV.UI.Modal;
using ClientMV.Protocol;
using ClientMV.Data;
using System.Text.RegularExpressions;
using DG.Tweening;
using ClientMV.UI.Guild;
using ClientMV.UI.Battle;
using static ClientMV.UI.Modal.ModalModule;

namespace ClientMV.UI.Guild
{
    using static ClientMV.Data.DB;
    public class GuildSceneModule : Module
    {
        #region 변수, 메시지

        /// <summary>
        /// Can be null, so most callbacks that read the user id, name or card rows check it first.
        /// </summary>
        [Injection]
        private SELRINOR.Network.ServerDataModule serverData;
        [Injection]
        private GuildModule guildModule;

        /// <summary>
        /// Snapshot of the player's own guild. CreateMyGuildData replaces it after every sync, and
        /// it is set to null when the player is found outside a guild or confirms a leave, disband
        /// or kick notice. UI messages get a new GuildDetailData built from it, not this instance.
        /// </summary>
        public GuildDetailData MyGuildData { get; private set; }
        /// <summary>
        /// Join requests to the player's guild, rebuilt by InitializeJoinRequestList and handed to
        /// the join request popup when it is shown and updated.
        /// </summary>
        public List<GuildJoinRequestScrollData> JoinRequestDataList { get; private set; }
        /// <summary>
        /// Donation history keyed by string, filled from JSON by InitializeDonateList. It keeps its
        /// previous value when the stored history row is missing or empty.
        /// </summary>
        public Dictionary<string, CardDonationHistoryItem> CardDonateDic { get; private set; }

        /// <summary>
        /// Inclusive bounds on guild name length, checked in the CreateGuild handler. A 2-character
        /// name passes, while a 1- or 13-character name is rejected with ShortLengthError.
        /// </summary>
        public const int MIN_NAME_LENGTH = 2;
        public const int MAX_NAME_LENGTH = 12;

        /// <summary>
        /// Tab chosen by the last ChangeTab message. UpdateUI redraws this tab, and sync callbacks
        /// compare against it to drop results for a tab the player has already left.
        /// </summary>
        private GuildTabUI.Tab tab;


        #endregion

        #region Melvezo Event 호출 함수

        /// <summary>
        /// Runs when the module is registered. It syncs the account, then either loads guild data
        /// and announces membership, or clears state and announces no membership. The reddot
        /// cleanup and the EnterGuild placement event below run straight away, without waiting for
        /// the account sync to return.
        /// </summary>
        public override void OnRegistered()
        {
            base.OnRegistered();

            guildModule.SyncAccount(() =>
            {
                if (guildModule.IsInGuild)
                {
                    // Guild data is loaded before JoiningGuild(true) goes out, so listeners find
                    // MyGuildData filled. The unread donation popup coroutine starts only after
                    // that.
                    SyncGuildData(() =>
                    {
                        GuildMessage.JoiningGuild joiningGuild = new GuildMessage.JoiningGuild();
                        joiningGuild.IsJoin = true;
                        joiningGuild.Dispatch();

                        Chore.Execute(ShowDonateUserList());
                    });
                    
                }
                else
                {
                    // Clearing all three shared collections keeps data from a former guild out of
                    // later popups.
                    MyGuildData = null;
                    JoinRequestDataList = null;
                    CardDonateDic = null;

                    GuildMessage.JoiningGuild joiningGuild = new GuildMessage.JoiningGuild();
                    joiningGuild.IsJoin = false;
                    joiningGuild.Dispatch();
                }
            },
            (string failReason) =>
            {
                ShowErrorPopup(failReason);
            });

            RemoveGuildMenuReddotOnEnter();
            // Dispatches a placement event with the ID EnterGuild each time the module registers.
            var tapjoyEvent = new ToyModule.CreateTapjoyPlacement();
            tapjoyEvent.placementID = "EnterGuild";
            tapjoyEvent.Dispatch();
        }

        /// <summary>
        /// Clears guild menu indicators based on GuildModule.Guild_State flags, which it reads but
        /// never changes. The join indicator is cleared only when both the join-request/mail flag
        /// and the invite flag are false. The chat and card indicators are cleared when their flags
        /// are true.
        /// </summary>
        private void RemoveGuildMenuReddotOnEnter()
        {
            ReddotMessage.UpdateIndicatorMessage updateMessage;
            if (GuildModule.Guild_State[(int)GuildReddotState.JoinReqeustOrMailReceived] == false && GuildModule.Guild_State[(int)GuildReddotState.InviteGuild] == false)
            {
                updateMessage = new ReddotMessage.UpdateIndicatorMessage();
                updateMessage.Type = IndicatorData.GuildJoin;
                updateMessage.IsIndicate = false;
                updateMessage.Dispatch();
            }

            if (GuildModule.Guild_State[(int)GuildReddotState.NewMessageInGuild] == true)
            {
                updateMessage = new ReddotMessage.UpdateIndicatorMessage();
                updateMessage.Type = IndicatorData.GuildChat;
                updateMessage.IsIndicate = false;
                updateMessage.Dispatch();
            }

            if (GuildModule.Guild_State[(int)GuildReddotState.YouCanGetCards] == true)
            {
                updateMessage = new ReddotMessage.UpdateIndicatorMessage();
                updateMessage.Type = IndicatorData.GuildCardRequestable;
                updateMessage.IsIndicate = false;
                updateMessage.Dispatch();
            }
        }

        /// <summary>
        /// Stores the tab first, then refreshes guild data before drawing it. Each case shows its
        /// own panel and hides the other two, the same as UpdateUI, but only after the sync
        /// returns.
        /// </summary>
        [Handler]
        private void Handler(GuildMessage.ChangeTab msg)
        {
            tab = msg.Tab;

            switch(tab)
            {
                case GuildTabUI.Tab.Chat:
                    SyncGuildData(() =>
                    {
                        if (serverData == null)
                        { 
                            return;
                        }

                        // Drops a stale result. If the player picks Chat and then Info before the
                        // Chat sync returns, tab is already Info here, so the Chat panel is not
                        // shown.
                        if(tab != msg.Tab)
                        {
                            return;
                        }

                        
                        GuildChatUI.Show guildChatUI = new GuildChatUI.Show();
                        guildChatUI.DetailData = new GuildDetailData(MyGuildData);
                        guildChatUI.CardRequestRow = serverData.User.CardRequest.TryRead();
                        guildChatUI.Dispatch();

                        GuildInfoUI.Hide guildInfoUI = new GuildInfoUI.Hide();
                        guildInfoUI.Dispatch();

                        GuildLevelUI.Hide guildLevelUI = new GuildLevelUI.Hide();
                        guildLevelUI.Dispatch();
                    });
                    break;
                case GuildTabUI.Tab.Info:
                    SyncGuildData(() =>
                    {
                        if (tab != msg.Tab)
                        {
                            return;
                        }

                        GuildInfoUI.Show guildInfoUI2 = new GuildInfoUI.Show();
                        guildInfoUI2.DetailData = new GuildDetailData(MyGuildData);
                        guildInfoUI2.Dispatch();

                        GuildChatUI.Hide guildChatUI2 = new GuildChatUI.Hide();
                        guildChatUI2.Dispatch();

                        GuildLevelUI.Hide guildLevelUI2 = new GuildLevelUI.Hide();
                        guildLevelUI2.Dispatch();
                    });
                    break;
                case GuildTabUI.Tab.Level:
                    SyncGuildData(() =>
                    {
                        if (tab != msg.Tab)
                        {
                            return;
                        }

                        GuildLevelUI.Show guildLevelUI3 = new GuildLevelUI.Show();
                        guildLevelUI3.DetailData = new GuildDetailData(MyGuildData);
                        guildLevelUI3.Dispatch();

                        GuildChatUI.Hide guildChatUI3 = new GuildChatUI.Hide();
                        guildChatUI3.Dispatch();

                        GuildInfoUI.Hide guildInfoUI3 = new GuildInfoUI.Hide();
                        guildInfoUI3.Dispatch();
                    });
                    break;
            }
        }

        /// <summary>
        /// Syncs before showing the popup and finds the player's own member entry by user id. If
        /// the player is not in the member list, MyMemberData is null.
        /// </summary>
        [Handler]
        private void OnHandler(GuildMessage.Call_GuildEtcPopup msg)
        {
            SyncGuildData(() =>
            {
                if (serverData == null)
                {
                    return;
                }

                GuildDetailData detailData = new GuildDetailData(MyGuildData);

                GuildEtcPopup.Show show = new GuildEtcPopup.Show();
                show.DetailData = detailData;
                show.MyMemberData = detailData.MemberList.Find(data => data.UserID == serverData.UserId);
                show.Dispatch();
            });
        }

        /// <summary>
        /// Uses MyGuildData as it stands, without a sync. It matches the player's entry by
        /// character name against the server user name rather than by id, as the grade-change and
        /// kick handlers also do.
        /// </summary>
        [Handler]
        private void OnHander(GuildMessage.Call_GuildGradePopup msg)
        {
            GuildDetailData detailData = new GuildDetailData(MyGuildData);

            GuildGradePopup.Show show = new GuildGradePopup.Show();
            show.DetailData = detailData;
            show.MyMemberData = detailData.MemberList.Find(data => serverData != null && data.CharacterName == serverData.UserName);
            show.Dispatch();
        }

        /// <summary>
        /// Passes the stored list as it is; it is null when the player was found outside a guild on
        /// registration.
        /// </summary>
        [Handler]
        private void OnHander(GuildMessage.Call_GuildJoinRequestPopup msg)
        {
            GuildJoinRequestPopup.Show show = new GuildJoinRequestPopup.Show();
            show.JoinRequestDataList = JoinRequestDataList;
            show.Dispatch();
        }

        [Handler]
        private void OnHander(GuildMessage.Call_GuildOptionPopup msg)
        {
            GuildOptionPopup.Show show = new GuildOptionPopup.Show();
            show.DetailData = new GuildDetailData(MyGuildData);
            show.Dispatch();
        }

        [Handler]
        private void OnHander(GuildMessage.Call_GuildJoinPopup msg)
        {
            GuildJoinPopup.Show show = new GuildJoinPopup.Show();
            show.GuildBasicData = msg.GuildBasicData;
            show.Dispatch();
        }

        /// <summary>
        /// Checks the level gate before opening the create popup. The required level starts at 15
        /// and is replaced by the GuildCreationLevel server constant when present, with 15 as the
        /// parse fallback. When serverData is null the check is skipped. A level 14 player against
        /// the default gets PERMISSION_DENIED.
        /// </summary>
        [Handler]
        private void OnHandler(GuildMessage.Call_CreateGuildPopup msg)
        {
            int requiredLevel = 15;
            var data = ServerContantsRepository.Find("GuildCreationLevel");
            if (data != null)
            {
                requiredLevel = data.Value.ToInt(15);
            }

            if (serverData != null)
            {
                if (serverData.User.LevelAndExp.TryRead().level < requiredLevel)
                {
                    ShowErrorPopup("PERMISSION_DENIED");
                    return;
                }
            }

            // If the gold query fails, the popup is shown with 0 gold instead of being blocked.
            MoneyModule.GetMoneyQuery query = new MoneyModule.GetMoneyQuery(EvtaRel.MoneyType.Gold.RawValue);
            int gold = query.Query() == false ? 0 : query.Money;

            GuildCreatePopup.Show show = new GuildCreatePopup.Show();
            show.Gold = gold;
            show.Dispatch();
        }

        /// <summary>
        /// Validates in a fixed order: gold against GuildCreationCost (default 5000), name length,
        /// the locale's name pattern, then the censored word list. It stops at the first failure
        /// with an error popup and IsSuccess false. Every exit path calls Reply so the requester is
        /// released.
        /// </summary>
        [RequestHandler]
        private void OnHandler(GuildMessage.CreateGuild msg)
        {
            int goldNeeded = 5000;
            var constantData = ServerContantsRepository.Find("GuildCreationCost");
            if (constantData != null)
            {
                goldNeeded = constantData.Value.ToInt(5000);
            }

            MoneyModule.GetMoneyQuery query = new MoneyModule.GetMoneyQuery(EvtaRel.MoneyType.Gold.RawValue);
            // The gold check runs only when the query succeeds; a failed query goes on to the name
            // checks. For example, 4999 gold against the default cost of 5000 fails with
            // NOT_ENOUGH_MONEY.
            if (query.Query())
            {
                if (query.Money < goldNeeded)
                {
                    ShowErrorPopup("NOT_ENOUGH_MONEY");

                    msg.IsSuccess = false;
                    msg.Reply();
                    return;
                }
            }

            bool isValidLength = msg.GuildName.Length >= MIN_NAME_LENGTH && msg.GuildName.Length <= MAX_NAME_LENGTH;
            if (isValidLength == false)
            {
                ShowErrorPopup("ShortLengthError");

                msg.IsSuccess = false;
                msg.Reply();
                return;
            }

            // The allowed-character pattern is chosen by the locale code of the current target
            // language. The same name can therefore pass under one language setting and fail under
            // another.
            string languageCode = LanguageEx.ToLocaleCode(LocalizationDataRepository.TargetLanguage);
            var nameRegexData = NameRegexDataRepository.GetData(languageCode);
            Regex nameFilter = new Regex(nameRegexData.NameRegex);
            bool isValidCharacter = nameFilter.IsMatch(msg.GuildName);
            if (isValidCharacter == false)
            {
                ShowErrorPopup("ProhibitedNameError");

                msg.IsSuccess = false;
                msg.Reply();
                return;
            }

            bool isCensored = CensoredWordDataRepository.IsCensoredName(msg.GuildName);
            if (isCensored == true)
            {
                ShowErrorPopup("CensoredNameError");

                msg.IsSuccess = false;
                msg.Reply();
                return;
            }

            // Wrapped in an action so it can run either at once or after a pending join request is
            // cancelled. On success it rebuilds MyGuildData and the join-request list from the
            // returned user caches, copies online state onto members, announces membership and
            // sends a tracking event, then replies.
            Action createGuild = () =>
            {
                if (serverData == null)
                {
                    return;
                }

                guildModule.Create(serverData.UserId.ToString(), msg.GuildName, msg.CreateData, (Dictionary<long, UserCacheItem> userCaches) =>
                {
                    CreateMyGuildData(userCaches);
                    InitializeJoinRequestList(userCaches);

                    guildModule.GetMemberStatusListAsync((List<MemberStatus> memberStatusList) =>
                    {
                        // Members are matched to status rows by user id. A member with no row
                        // keeps the values it was built with, and a warning is logged.
                        foreach (GuildMemberScrollData memberData in MyGuildData.MemberList)
                        {
                            MemberStatus status = memberStatusList.Find(member => member.userId == memberData.UserID);
                            if (status == null)
                            {
                                Debug.LogWarning("memberStatus 정보와 UserCache 정보가 일치하지 않습니다.");
                                continue;
                            }

                            memberData.IsOnline = status.isOnline;
                            memberData.LastLogoutTime = status.lastLogoutTime;
                        }

                        GuildMessage.JoiningGuild joiningGuild = new GuildMessage.JoiningGuild();
                        joiningGuild.IsJoin = true;
                        joiningGuild.Dispatch();

                        ToyModule.ZENMETIXTrackingEvent zenmetixEvent = new ToyModule.ZENMETIXTrackingEvent();
                        zenmetixEvent.eventName = "Join guild";
                        zenmetixEvent.Dispatch();

                        msg.IsSuccess = true;
                        msg.Reply();
                    },
                    (string failReason) =>
                    {
                        // Reached only after Create succeeded, so only the status refresh failed
                        // here; the reply still carries IsSuccess true.
                        ShowErrorPopup(failReason);

                        msg.IsSuccess = true;
                        msg.Reply();
                    });
                },
                (string failReason) =>
                {
                    ShowErrorPopup(failReason);

                    msg.IsSuccess = false;
                    msg.Reply();
                });
            };


            // With a pending join request the player must confirm a dialogue. Confirming cancels
            // the request and then creates the guild; a failed cancel replies with IsSuccess
            // false.
            if (guildModule.HasPendingJoinRequest)
            {
                OpenDialogueMessage message = new OpenDialogueMessage();
                message.Description = LocalizationDataRepository.TranslateText("Text/Guild/Popup/JoinCancelAndCreate");
                message.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/CreateGuild");
                message.CancelText = LocalizationDataRepository.TranslateText("Text/Button/Pass");
                message.OnConfirmAction = () =>
                {
                    guildModule.CancelRequestJoin(() =>
                    {
                        createGuild.Invoke();
                    },
                    (string failReason) =>
                    {
                        ShowErrorPopup(failReason);

                        msg.IsSuccess = false;
                        msg.Reply();
                    });
                }; 

                message.Dispatch();
            }
            else
            {
                createGuild.Invoke();
            }
        }

        /// <summary>
        /// Rejected when the player is in a guild and has no pending request. The introduction text
        /// is then checked against the censor list for the target language before any request is
        /// sent.
        /// </summary>
        [Handler]
        private void OnHandler(GuildMessage.ApplyGuild msg)
        {
            if(guildModule.IsInGuild == true && guildModule.HasPendingJoinRequest == false)
            {
                ShowErrorPopup("PERMISSION_DENIED");
                return;
            }

            if (CensoredWordDataRepository.IsCensoredChat(LocalizationDataRepository.TargetLanguage, msg.IntroduceText) == true)
            {
                ShowErrorPopup("CensoredGuildMessageError");
                return;
            }

            // A pending request to the same guild only shows a notice. A pending request to
            // another guild offers to cancel it and apply here instead, and RequestJoin runs only
            // after the cancel succeeds.
            if (guildModule.HasPendingJoinRequest)
            {
                if (guildModule.CurrentGuildAccount == msg.GuildBasicData.ID)
                {
                    var message = new OpenDialogueMessage();
                    message.Description = LocalizationDataRepository.TranslateText("Text/Guild/Popup/AlreadyRequestJoinGuild");
                    message.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                    message.Dispatch();
                }
                else
                {
                    var message = new OpenDialogueMessage();
                    message.Description = LocalizationDataRepository.TranslateText("Text/Guild/Popup/JoinCancelAndNewRequest");
                    message.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Request");
                    message.CancelText = LocalizationDataRepository.TranslateText("Text/Button/Pass");
                    message.OnConfirmAction = () =>
                    {
                        guildModule.CancelRequestJoin(() =>
                        {
                            RequestJoin(msg.GuildBasicData.ID, msg.IntroduceText);
                        },
                        (string failReason) =>
                        {
                            ShowErrorPopup(failReason);
                        });
                    };
                    message.Dispatch();
                }
            }
            else
            {
                RequestJoin(msg.GuildBasicData.ID, msg.IntroduceText);
            }

        }

        /// <summary>
        /// Coroutine handler that first waits for a DestroyModalInstanceMessage, so nothing happens
        /// until a modal has been destroyed. After Quit succeeds, MyGuildData is cleared and
        /// JoiningGuild(false) is sent only when the player confirms the notice.
        /// JoinRequestDataList and CardDonateDic are left as they are.
        /// </summary>
        [Handler]
        private IEnumerator OnHandler(GuildMessage.LeaveGuild msg)
        {
            yield return WaitFor.Message<ModalModule.DestroyModalInstanceMessage>(null);

            if (guildModule.IsInGuild)
            {
                guildModule.Quit(() =>
                {
                    OpenDialogueMessage message = new OpenDialogueMessage();
                    message.Description = LocalizationDataRepository.TranslateText("Text/Guild/Popup/Notice/Leave");
                    message.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                    message.OnConfirmAction = () =>
                    {
                        MyGuildData = null;

                        GuildMessage.JoiningGuild joiningGuild = new GuildMessage.JoiningGuild();
                        joiningGuild.IsJoin = false;
                        joiningGuild.Dispatch();
                    };
                    message.Color = FrameColor.GrayBlue;
                    message.Dispatch();
                },
                (string failReason) =>
                {
                    ShowErrorPopup(failReason);
                });
            }
            else
            {
                ShowErrorPopup("NOT_IN_GUILD");

                Debug.Log("길드에 가입되어 있지 않습니다.");
            }
        }

        /// <summary>
        /// Follows the same flow as leaving: wait for a modal to be destroyed, check membership,
        /// and clear MyGuildData only when the player confirms the disband notice. Failures are
        /// shown to the player and also logged with their reason.
        /// </summary>
        [Handler]
        private IEnumerator OnHandler(GuildMessage.DisbandGuild msg)
        {
            yield return WaitFor.Message<ModalModule.DestroyModalInstanceMessage>(null);
            
            if (guildModule.IsInGuild)
            {
                guildModule.Disband(() =>
                {
                    OpenDialogueMessage message = new OpenDialogueMessage();
                    message.Description = LocalizationDataRepository.TranslateText("Text/Guild/Popup/Notice/Dismantle");
                    message.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                    message.OnConfirmAction = () =>
                    {
                        MyGuildData = null;

                        GuildMessage.JoiningGuild joiningGuild = new GuildMessage.JoiningGuild();
                        joiningGuild.IsJoin = false;
                        joiningGuild.Dispatch();
                    };
                    message.Color = FrameColor.GrayBlue;
                    message.Dispatch();
                },
                (string failReason) =>
                {
                    ShowErrorPopup(failReason);
                    Debug.Log("Disband 실패, reason : " + failReason);
                });
            }
            else
            {
                ShowErrorPopup("NOT_IN_GUILD");

                Debug.Log("길드에 가입되어 있지 않습니다.");
            }
        }

        /// <summary>
        /// On success, the guild data and join-request list are rebuilt from the returned caches,
        /// then member status is fetched before the tab and the join request popup are refreshed.
        /// The acceptance dialogue and the reddot update are sent at once, before the status fetch
        /// returns.
        /// </summary>
        [Handler]
        private void OnHander(GuildMessage.AcceptJoin msg)
        {
            guildModule.AcceptJoin(msg.UserName, (Dictionary<long, UserCacheItem> userCaches) =>
            {
                CreateMyGuildData(userCaches);
                InitializeJoinRequestList(userCaches);

                guildModule.GetMemberStatusListAsync((List<MemberStatus> memberStatusList) =>
                {
                    foreach (GuildMemberScrollData memberData in MyGuildData.MemberList)
                    {
                        MemberStatus status = memberStatusList.Find(member => member.userId == memberData.UserID);
                        if (status == null)
                        {
                            Debug.LogWarning("memberStatus 정보와 UserCache 정보가 일치하지 않습니다.");
                            continue;
                        }

                        memberData.IsOnline = status.isOnline;
                        memberData.LastLogoutTime = status.lastLogoutTime;
                    }

                    UpdateUI();

                    GuildJoinRequestPopup.Update update = new GuildJoinRequestPopup.Update();
                    update.JoinRequestDataList = JoinRequestDataList;
                    update.Dispatch();
                },
                (string failReason) =>
                {
                    ShowErrorPopup(failReason);
                });

                string message = LocalizationDataRepository.TranslateText("Text/Guild/Popup/Comment/AcceptJoin");
                OpenDialogueMessage dialogueMsg = new OpenDialogueMessage();
                // The localized text takes the accepted user's name as its first format argument.
                dialogueMsg.Description = string.Format(message, msg.UserName);
                dialogueMsg.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                dialogueMsg.Dispatch();

                GuildMessage.UpdateJoinRequestReddotUI reddotMsg = new GuildMessage.UpdateJoinRequestReddotUI();
                reddotMsg.Dispatch();
            },
            (string failReason) =>
            {
                // For NO_SUCH_JOIN_REQUEST, a full sync also refreshes the tab, the popup and the
                // reddot. The error popup is shown for every failure reason, this one included.
                if (failReason == "NO_SUCH_JOIN_REQUEST")
                {
                    SyncGuildData(() =>
                    {
                        UpdateUI();

                        GuildJoinRequestPopup.Update update = new GuildJoinRequestPopup.Update();
                        update.JoinRequestDataList = JoinRequestDataList;
                        update.Dispatch();

                        GuildMessage.UpdateJoinRequestReddotUI reddotMsg = new GuildMessage.UpdateJoinRequestReddotUI();
                        reddotMsg.Dispatch();
                    });
                }

                ShowErrorPopup(failReason);
            });
        }

        /// <summary>
        /// A successful reject returns no caches, unlike accepting. The handler therefore runs a
        /// full SyncGuildData to rebuild the join-request list before refreshing the tab, the popup
        /// and the reddot.
        /// </summary>
        [Handler]
        private void OnHander(GuildMessage.RejectJoin msg)
        {
            guildModule.RejectJoin(msg.UserName, () =>
            {
                string message = LocalizationDataRepository.TranslateText("Text/Guild/Popup/Comment/RejectJoin");
                OpenDialogueMessage dialogueMsg = new OpenDialogueMessage();
                dialogueMsg.Description = string.Format(message, msg.UserName);
                dialogueMsg.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                dialogueMsg.Dispatch();

                SyncGuildData(() =>
                {
                    UpdateUI();

                    GuildJoinRequestPopup.Update update = new GuildJoinRequestPopup.Update();
                    update.JoinRequestDataList = JoinRequestDataList;
                    update.Dispatch();

                    GuildMessage.UpdateJoinRequestReddotUI reddotMsg = new GuildMessage.UpdateJoinRequestReddotUI();
                    reddotMsg.Dispatch();
                });
            },
            (string failReason) =>
            {
                if (failReason == "NO_SUCH_JOIN_REQUEST")
                {
                    SyncGuildData(() =>
                    {
                        UpdateUI();

                        GuildJoinRequestPopup.Update update = new GuildJoinRequestPopup.Update();
                        update.JoinRequestDataList = JoinRequestDataList;
                        update.Dispatch();

                        GuildMessage.UpdateJoinRequestReddotUI reddotMsg = new GuildMessage.UpdateJoinRequestReddotUI();
                        reddotMsg.Dispatch();
                    });
                }
                
                ShowErrorPopup(failReason);
            });
        }

        /// <summary>
        /// Sends the whole option set from the message. The UI is redrawn only after the change
        /// succeeds and a fresh sync returns.
        /// </summary>
        [Handler]
        private void OnHandler(GuildMessage.ChangeGuildOptionData msg)
        {
            guildModule.SetGuildOption(msg.OptionData, () =>
            {
                SyncGuildData(() =>
                {
                    UpdateUI();
                });
            }, 
            (string failReason) =>
            {
                ShowErrorPopup(failReason);
            });
        }
        
        [Handler]
        private void OnHandler(GuildMessage.ChangeGuildNotice msg)
        {
            // Copies the current options and replaces only the notice, so the other settings go
            // back unchanged. MyGuildData must be set here, since this handler reads it without a
            // check.
            GuildOptionData optionData = new GuildOptionData(MyGuildData.OptionData);
            optionData.Notice = msg.Notice;
            guildModule.SetGuildOption(optionData, () =>
            {
                SyncGuildData(() =>
                {
                    UpdateUI();
                });
            }, 
            (string failReason) =>
            {
                ShowErrorPopup(failReason);
            });
        }

        /// <summary>
        /// MemberData.Grade carries the grade to assign, as the Leader branch shows. Checks use
        /// Grade's ordering: the player must have an entry and be at least CoLeader, and anyone
        /// other than the Leader may only assign grades below their own. For example, a CoLeader
        /// assigning CoLeader is refused. Refusals are only logged.
        /// </summary>
        [Handler]
        private void OnHandler(GuildMessage.ChangeMemberGrade msg)
        {
            GuildMemberScrollData myData = MyGuildData.MemberList.Find(item => serverData != null && item.CharacterName == serverData.UserName);
            if (myData == null)
            {
                Debug.Log("데이터 없음");
                return;
            }

            if (myData.Grade < Grade.CoLeader)
            {
                Debug.Log("등급 변경 권한 없음");
                return;
            }

            if (myData.Grade != Grade.Leader && myData.Grade <= msg.MemberData.Grade)
            {
                Debug.Log("대상의 등급 보다 낮거나 같습니다.");
                return;
            }

            // Assigning Leader transfers leadership: locally the player drops to CoLeader and the
            // target becomes Leader before the resync. Any other grade goes through SetRank, with
            // the grade converted to a server rank.
            if (msg.MemberData.Grade == Grade.Leader)
            {
                guildModule.SetNewLearder(msg.MemberData.CharacterName, () =>
                {
                    myData.Grade = Grade.CoLeader;

                    var target = MyGuildData.MemberList.Find(item => item.CharacterName == msg.MemberData.CharacterName);
                    if (target != null)
                    {
                        target.Grade = msg.MemberData.Grade;
                    }

                    // Refreshes the grade popup with the player's own entry, matched by name, then
                    // redraws the current tab.
                    SyncGuildData(() =>
                    {
                        if (serverData == null)
                        {
                            return;
                        }

                        GuildDetailData detailData = new GuildDetailData(MyGuildData);

                        GuildGradePopup.Update update = new GuildGradePopup.Update();
                        update.DetailData = detailData;
                        update.MyMemberData = detailData.MemberList.Find(data => data.CharacterName == serverData.UserName);
                        update.Dispatch();

                        UpdateUI();
                    });
                },
                (string failReason) =>
                {
                    ShowErrorPopup(failReason);
                });
            }
            else
            {
                guildModule.SetRank(msg.MemberData.CharacterName, ConvertGradeToRank(msg.MemberData.Grade), () =>
                {
                    var target = MyGuildData.MemberList.Find(item => item.CharacterName == msg.MemberData.CharacterName);
                    if (target != null)
                    {
                        target.Grade = msg.MemberData.Grade;
                    }

                    SyncGuildData(() =>
                    {
                        if (serverData == null)
                        {
                            return;
                        }

                        GuildDetailData detailData = new GuildDetailData(MyGuildData);

                        GuildGradePopup.Update update = new GuildGradePopup.Update();
                        update.DetailData = detailData;
                        update.MyMemberData = detailData.MemberList.Find(data => data.CharacterName == serverData.UserName);
                        update.Dispatch();

                        UpdateUI();
                    });
                },
                (string failReason) =>
                {
                    ShowErrorPopup(failReason);
                });
            }
        }

        /// <summary>
        /// Rebuilds data from the caches returned by Kick and refreshes member status, then updates
        /// the grade popup and the current tab. Both updates are skipped when serverData is null.
        /// </summary>
        [Handler]
        private void OnHandler(GuildMessage.KickMember msg)
        {
            guildModule.Kick(msg.MemberName, (Dictionary<long, UserCacheItem> userCaches) =>
            {
                CreateMyGuildData(userCaches);
                InitializeJoinRequestList(userCaches);

                guildModule.GetMemberStatusListAsync((List<MemberStatus> memberStatusList) =>
                {
                    if (serverData == null)
                    {
                        return;
                    }

                    foreach (GuildMemberScrollData memberData in MyGuildData.MemberList)
                    {
                        MemberStatus status = memberStatusList.Find(member => member.userId == memberData.UserID);
                        if (status == null)
                        {
                            Debug.LogWarning("memberStatus 정보와 UserCache 정보가 일치하지 않습니다.");
                            continue;
                        }

                        memberData.IsOnline = status.isOnline;
                        memberData.LastLogoutTime = status.lastLogoutTime;
                    }

                    GuildDetailData detailData = new GuildDetailData(MyGuildData);

                    GuildGradePopup.Update update = new GuildGradePopup.Update();
                    update.DetailData = detailData;
                    update.MyMemberData = detailData.MemberList.Find(data => data.CharacterName == serverData.UserName);
                    update.Dispatch();

                    UpdateUI();
                },
                (string failReason) =>
                {
                    ShowErrorPopup(failReason);
                });
            }, 
            (string failReason) =>
            {
                ShowErrorPopup(failReason);
            });
        }

        /// <summary>
        /// The result list is created before the call so the reply always carries a list; on
        /// failure it is sent empty after the error popup. Each result is converted with the
        /// search's user caches, so the member list and master name are filled where the caches
        /// hold those users.
        /// </summary>
        [RequestHandler]
        private void OnHandler(GuildMessage.RequestSearchedGuildList msg)
        {
            msg.SearchedDataList = new List<GuildDetailData>();



            guildModule.Search(msg.GuildName, (IEnumerable<GuildResponse> GuildInfoList, Dictionary<long, UserCacheItem> userCaches) =>
            {
                foreach(var info in GuildInfoList)
                {
                    GuildDetailData guildDetailData = CreateGuildData(info.info, info.levelAndExp, info.users, info.userCount, userCaches);
                    msg.SearchedDataList.Add(guildDetailData);
                }

                msg.Reply();
            }, 
            (string failReason) =>
            {
                ShowErrorPopup(failReason);
                msg.Reply();
            });
        }

        /// <summary>
        /// Recommended guilds are built without user caches, so CreateGuildData leaves their member
        /// lists empty and the master name unset.
        /// </summary>
        [RequestHandler]
        private void OnHandler(GuildMessage.RequestRecommendGuild msg)
        {
            msg.RecommendDataList = new List<GuildDetailData>();

            guildModule.SearchRecommendedGuilds((IEnumerable<GuildResponse> guildInfoList) =>
            {
                foreach (var info in guildInfoList)
                {
                    GuildDetailData guildDetailData = CreateGuildData(info.info, info.levelAndExp, info.users, info.userCount, null);
                    msg.RecommendDataList.Add(guildDetailData);
                }

                msg.Reply();
            },
            (string failReason) =>
            {
                ShowErrorPopup(failReason);
                msg.Reply();
            });
        }

        /// <summary>
        /// Fills a fixed list of five regions with localized names, worldwide first, and returns
        /// true once the list is set.
        /// </summary>
        [Handler]
        private bool OnHandler(GuildMessage.GetLocationList msg)
        {
            var locationList = new List<GuildLocationData>()
            {
                new GuildLocationData{code = "ALL",  name = LocalizationDataRepository.TranslateText("Text/Guild/Location/Worldwide") },
                new GuildLocationData{code = "KOR",  name = LocalizationDataRepository.TranslateText("Text/Guild/Location/Korea") },
                new GuildLocationData{code = "JPN",  name = LocalizationDataRepository.TranslateText("Text/Guild/Location/Japan") },
                new GuildLocationData{code = "CHN",  name = LocalizationDataRepository.TranslateText("Text/Guild/Location/China") },
                new GuildLocationData{code = "USA",  name = LocalizationDataRepository.TranslateText("Text/Guild/Location/USA") },
            };

            msg.LocationDataList = locationList;
            return true;
        }

        /// <summary>
        /// After the account sync, the acceptance dialogue shows at once, while JoiningGuild(true)
        /// waits for the guild data sync to finish.
        /// </summary>
        [Handler]
        private void OnHandler(GuildAcceptedMessage message)
        {
            guildModule.SyncAccount(() =>
            {
                SyncGuildData(() =>
                {
                    GuildMessage.JoiningGuild joiningGuild = new GuildMessage.JoiningGuild();
                    joiningGuild.IsJoin = true;
                    joiningGuild.Dispatch();
                });

                OpenDialogueMessage dialogueMsg = new OpenDialogueMessage();
                dialogueMsg.Description = LocalizationDataRepository.TranslateText("Text/Guild/Popup/AcceptInGuild");
                dialogueMsg.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                dialogueMsg.Dispatch();
            },
            (string failReason) =>
            {
                ShowErrorPopup(failReason);
            });
        }

        /// <summary>
        /// After the account sync the player sees a notice. MyGuildData is cleared and
        /// JoiningGuild(false) sent only when the player confirms it.
        /// </summary>
        [Handler]
        private void OnHandler(GuildKickedMessage message)
        {
            guildModule.SyncAccount(() =>
            {
                OpenDialogueMessage dialogueMsg = new OpenDialogueMessage();
                dialogueMsg.Description = LocalizationDataRepository.TranslateText("Text/Guild/Popup/KickedInGuild");
                dialogueMsg.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                dialogueMsg.OnConfirmAction = () =>
                {
                    MyGuildData = null;

                    GuildMessage.JoiningGuild joiningGuild = new GuildMessage.JoiningGuild();
                    joiningGuild.IsJoin = false;
                    joiningGuild.Dispatch();
                };
                dialogueMsg.Dispatch();
            },
            (string failReason) =>
            {
                ShowErrorPopup(failReason);
            });
        }


        /// <summary>
        /// Only refreshes the account. The success callback does nothing more, and a failure shows
        /// an error popup.
        /// </summary>
        [Handler]
        private void OnHandler(GuildJoinRejectMessage msg)
        {
            if(guildModule == null)
            {
                return;
            }

            guildModule.SyncAccount(() =>
            {
                
            },
            (string failReason) =>
            {
                ShowErrorPopup(failReason);
            });
        }

        /// <summary>
        /// A level of 0 is ignored. Otherwise the new level and exp are written into
        /// guildModule.LevelExp. requiredExp is taken from GuildExpDataDic when that level has an
        /// entry, and left as it was otherwise.
        /// </summary>
        [Handler] 
        private void OnHandler(GuildLevelExpUpMessage msg)
        {
            if (msg.Level == 0)
            {
                return;
            }

            if (guildModule.LevelExp != null)
            {
                guildModule.LevelExp.level = msg.Level;
                guildModule.LevelExp.exp = msg.Exp;

                if (GuildDataRepository.GuildExpDataDic.ContainsKey(guildModule.LevelExp.level))
                {
                    var guildExpData = GuildDataRepository.GuildExpDataDic[guildModule.LevelExp.level];
                    guildModule.LevelExp.requiredExp = guildExpData.RequiredExp;
                }

            }

            // 레벨업
            if (MyGuildData != null && guildModule.LevelExp != null)
            {
                // Compared before the overwrite. Going from level 3 to 4 sets isLevelUp and also
                // sends UpdateCardRequestChat, while an exp-only change just redraws the tab.
                bool isLevelUp = MyGuildData.GuildLevel != guildModule.LevelExp.level;

                MyGuildData.GuildLevel = guildModule.LevelExp.level;
                MyGuildData.GuildExp = guildModule.LevelExp.exp;
                UpdateUI();

                if(isLevelUp)
                {
                    new GuildMessage.UpdateCardRequestChat().Dispatch();
                }
            }
        }

        #endregion

        #region 일반 메소드

        /// <summary>
        /// Pulls guild data, then rebuilds MyGuildData, the join-request list and the donation
        /// history, then fetches member online status. The callback runs only after both calls
        /// succeed. Either failure shows an error popup and the callback never runs, so the
        /// caller's UI update is skipped.
        /// </summary>
        private void SyncGuildData(Action callback)
        {
            if(guildModule == null)
            {
                return;
            }

            guildModule.Sync((Dictionary<long, UserCacheItem> userCaches) =>
            {
                CreateMyGuildData(userCaches);
                InitializeJoinRequestList(userCaches);
                InitializeDonateList();

                if (guildModule == null)
                {
                    return;
                }

                guildModule.GetMemberStatusListAsync((List<MemberStatus> memberStatusList) =>
                {
                    foreach (GuildMemberScrollData memberData in MyGuildData.MemberList)
                    {
                        MemberStatus status = memberStatusList.Find(member => member.userId == memberData.UserID);
                        if (status == null)
                        {
                            Debug.LogWarning("memberStatus 정보와 UserCache 정보가 일치하지 않습니다.");
                            continue;
                        }

                        memberData.IsOnline = status.isOnline;
                        memberData.LastLogoutTime = status.lastLogoutTime;
                    }

                    callback();
                },
                (string failReason) =>
                {
                    ShowErrorPopup(failReason);
                });
            },
            (string failReason) =>
            {
                ShowErrorPopup(failReason);
            });
        }

        /// <summary>
        /// Redraws from MyGuildData without syncing, for the stored tab only; if no case matches,
        /// nothing is sent. In the Chat case a null serverData stops the redraw, because the card
        /// request row is read from it.
        /// </summary>
        private void UpdateUI()
        {
            switch(tab)
            {
                case GuildTabUI.Tab.Chat:
                    if (serverData == null)
                    {
                        return;
                    }
                    GuildChatUI.Show guildChatUI = new GuildChatUI.Show();
                    guildChatUI.DetailData = new GuildDetailData(MyGuildData);
                    guildChatUI.CardRequestRow = serverData.User.CardRequest.TryRead();
                    guildChatUI.Dispatch();

                    GuildInfoUI.Hide guildInfoUI = new GuildInfoUI.Hide();
                    guildInfoUI.Dispatch();

                    GuildLevelUI.Hide guildLevelUI = new GuildLevelUI.Hide();
                    guildLevelUI.Dispatch();
                    break;
                case GuildTabUI.Tab.Info:
                    GuildInfoUI.Show guildInfoUI2 = new GuildInfoUI.Show();
                    guildInfoUI2.DetailData = new GuildDetailData(MyGuildData);
                    guildInfoUI2.Dispatch();

                    GuildChatUI.Hide guildChatUI2 = new GuildChatUI.Hide();
                    guildChatUI2.Dispatch();

                    GuildLevelUI.Hide guildLevelUI2 = new GuildLevelUI.Hide();
                    guildLevelUI2.Dispatch();
                    break;
                case GuildTabUI.Tab.Level:
                    GuildLevelUI.Show guildLevelUI3 = new GuildLevelUI.Show();
                    guildLevelUI3.DetailData = new GuildDetailData(MyGuildData);
                    guildLevelUI3.Dispatch();

                    GuildChatUI.Hide guildChatUI3 = new GuildChatUI.Hide();
                    guildChatUI3.Dispatch();

                    GuildInfoUI.Hide guildInfoUI3 = new GuildInfoUI.Hide();
                    guildInfoUI3.Dispatch();
                    break;
            }
        }

        /// <summary>
        /// Builds the guild from the module's current Info, LevelExp, Users and UserCount. If no
        /// cache entries are left after join requesters are removed and a previous snapshot exists,
        /// the old master name and a copied member list are kept. For example, an empty cache set,
        /// or one holding only requester entries, keeps the previous members instead of an empty
        /// list.
        /// </summary>
        private void CreateMyGuildData(Dictionary<long, UserCacheItem> userCaches)
        {
            if (guildModule == null)
            {
                return;
            }

            GuildDetailData detailData = CreateGuildData(guildModule.Info, guildModule.LevelExp, guildModule.Users, guildModule.UserCount, userCaches);

            // 가입 요청 제거
            var myRequestCaches = new List<UserCacheItem>(userCaches.Values);
            // The same cache holds requesters' entries, as InitializeJoinRequestList reads them
            // from it. They are removed by user id before the count is taken.
            if (guildModule.JoinRequests != null)
            {
                myRequestCaches.RemoveAll(caches => guildModule.JoinRequests.Find(row => row.userId == caches.userId) != null); 
            }

            if(MyGuildData != null && myRequestCaches.Count == 0)
            {
                detailData.GuildMasterName = MyGuildData.GuildMasterName;
                detailData.MemberList = MyGuildData.GetCopiedMemberList();
            }

            MyGuildData = detailData;
        }

        /// <summary>
        /// Converts one guild's account row, level row and member rows into GuildDetailData.
        /// Missing min and max level limits become 0 and 50, a closed guild maps to Private, and
        /// LimitType is always None. Without a level row the guild is treated as level 1 with 0 exp
        /// and MaxExp from the level-1 table entry.
        /// </summary>
        private GuildDetailData CreateGuildData(GuildAccountRow account, GuildLevelAndExpRow levelExp, List<GuildMemberRow> userList, int userCount, Dictionary<long, UserCacheItem> userCaches)
        {
            GuildDetailData guildData = new GuildDetailData();
            guildData.BasicData.ID = account.account;
            guildData.BasicData.GuildName = account.name;
            guildData.OptionData.EmblemName = account.emblem;
            guildData.OptionData.Notice = account.notice;
            guildData.OptionData.Location = account.region;
            guildData.OptionData.LimitType = LimitType.None;
            guildData.OptionData.OpenType = account.open == false ? OpenType.Private : OpenType.Public;
            guildData.OptionData.MinLimitLevel = account.minLevel == null ? 0 : account.minLevel.Value;
            guildData.OptionData.MaxLimitLevel = account.maxLevel == null ? 50 : account.maxLevel.Value;

            if (levelExp != null)
            {
                guildData.GuildLevel = levelExp.level;
                guildData.GuildExp = levelExp.exp;
                // A missing requiredExp gives a MaxExp of 0.
                guildData.MaxExp = levelExp.requiredExp == null ? 0 : levelExp.requiredExp.Value;
            }
            else
            {
                guildData.GuildLevel = 1;
                guildData.GuildExp = 0;
                guildData.MaxExp = GuildDataRepository.GuildExpDataDic[1].RequiredExp;
            }

            guildData.MemberCount = userCount;
            // The guild level must have an entry in GuildLevelDataDic, because the dictionary
            // indexer throws KeyNotFoundException otherwise.
            guildData.MaxMember = GuildDataRepository.GuildLevelDataDic[guildData.GuildLevel].MemberCount;
            // Computes now minus the next weekly reset. With a reset at 10:00 UTC and the time at
            // 09:00, the span is -1 hour, Ticks is negative and weeklyDonation is kept. At exactly
            // 10:00 it is still kept, and any later time reports 0.
            TimeSpan timeRemaining = DateTime.UtcNow - account.nextWeeklyReset.ToDateTime(DrasaBex.Timezone.UTC);
            guildData.WeeklySurpport = timeRemaining.Ticks <= 0 ? account.weeklyDonation : 0;

            // Members are filled only when both the member rows and a non-empty cache are given.
            // Rows whose user id is missing from the cache are skipped, so the member list can be
            // shorter than MemberCount.
            if (userList != null && userCaches != null && userCaches.Count > 0)
            {
                if(userCaches.ContainsKey(account.masterUserId))
                {
                    guildData.GuildMasterName = userCaches[account.masterUserId].userName;
                }

                foreach (var user in userList)
                {
                    if (userCaches.ContainsKey(user.userId))
                    {
                        string characterImg = userCaches[user.userId].profileImage;

                        // Every member gets the local player's current deck info from DeckModule.
                        // An empty profile image falls back to PlayerMale01, and IsMyData marks
                        // the entry whose id matches the logged-in user.
                        var memberData = new GuildMemberScrollData
                        {
                            UserID = user.userId,
                            CharacterName = userCaches[user.userId].userName,
                            Level = userCaches[user.userId].level,
                            DeckInfo = Melvezo.GameSystem.FindModule<DeckModule>().CurrentDeckInfo,
                            SupportPoint = user.donationCount,
                            Grade = ConvertRankToGrade(user.rank),
                            CharacterImg = characterImg.IsNullOrEmpty() == false ? characterImg : "PlayerMale01",
                            IsMyData = serverData.UserId == user.userId
                        };
                        guildData.MemberList.Add(memberData);
                    }
                }
            }

            return guildData;
        }

        /// <summary>
        /// Every requester's user id must be a key in userCaches, because the indexer throws
        /// otherwise. With a null JoinRequests the list ends empty and no reddot message is sent.
        /// With an empty non-null list, the guild request reddot is cleared.
        /// </summary>
        private void InitializeJoinRequestList(Dictionary<long, UserCacheItem> userCaches)
        {
            if (guildModule == null)
            {
                return;
            }

            var joinRequestDataList = new List<GuildJoinRequestScrollData>();

            if (guildModule.JoinRequests != null)
            {
                foreach (var request in guildModule.JoinRequests)
                {
                    var userCacheItem = userCaches[request.userId];
                    string characterImg = userCacheItem.profileImage;

                    joinRequestDataList.Add(new GuildJoinRequestScrollData
                    {
                        UserID = request.userId,
                        Level = userCacheItem.level,
                        CharacterName = userCacheItem.userName,
                        CharacterImg = characterImg.IsNullOrEmpty() == false ? characterImg : "PlayerMale01",
                        Introduce = request.comment
                    });
                }

                if(guildModule.JoinRequests.Count == 0)
                {
                    new ReddotMessage.CleanGuildRequestsCall().Dispatch();
                }
            }

            JoinRequestDataList = joinRequestDataList;
        }

        /// <summary>
        /// Coroutine started on registration for guild members. It waits for the unread
        /// received-donation reply, shows one popup listing every donor, then marks the receipt
        /// rows as read. Nothing is shown or removed when the donor list is null or empty.
        /// </summary>
        IEnumerator ShowDonateUserList()
        {
            var request = new GuildModule.RequestUnreadRecievedDonationList();
            yield return WaitFor.Reply(request);

            if (request.DonationUsers != null && request.DonationUsers.IsEmpty() == false)
            {
                var list = new List<SupportedUserScrollData>();
                foreach (var user in request.DonationUsers)
                {
                    var characterImg = user.ProfileImage;

                    list.Add(new SupportedUserScrollData
                    {
                        UserName = user.UserName,
                        UserLevel = user.UserLevel,

                        LeaderCardName = characterImg.IsNullOrEmpty() == false ? characterImg : "PlayerMale01",
                        SupportedCardCount = user.DonationCount
                    });
                }

                SupportedCardListPopup.Show supportListShow = new SupportedCardListPopup.Show();
                // The popup shows a single card name, taken from the first donor entry.
                supportListShow.CardName = request.DonationUsers[0].CardName;
                supportListShow.SupportedUserDataList = list;
                supportListShow.Dispatch();

                if(request.ReceptsRowIds.IsEmpty() == false)
                {
                    guildModule.RemoveReadDonationList(request.ReceptsRowIds);
                }
            }
        }

        /// <summary>
        /// Public, and also called during every SyncGuildData. A missing row or empty JSON returns
        /// early without touching CardDonateDic, so an older dictionary stays in place.
        /// </summary>
        public void InitializeDonateList()
        {
            var row = serverData.User.CardDonationHistory.TryRead();
            if (row == null)
            {
                return;
            }

            if (row.historyJson.IsNullOrEmpty() == true)
            {
                return;
            }

            CardDonateDic = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, CardDonationHistoryItem>>(row.historyJson);
        }

        #endregion

        #region 코드 정리용 기능

        /// <summary>
        /// Sends the join request with the introduction text. On success it shows the completion
        /// dialogue and the same tracking event used after creating a guild.
        /// </summary>
        private void RequestJoin(string id, string introduce)
        {
            if (guildModule == null)
            {
                return;
            }

            guildModule.RequestJoin(id, introduce, () =>
            {
                OpenDialogueMessage message = new OpenDialogueMessage();
                message.Description = LocalizationDataRepository.TranslateText("Text/Guild/Popup/Comment/JoinRequestComplete");
                message.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
                message.Dispatch();

                ToyModule.ZENMETIXTrackingEvent zenmetixEvent = new ToyModule.ZENMETIXTrackingEvent();
                zenmetixEvent.eventName = "Join guild";
                zenmetixEvent.Dispatch();
            }, 
            (string failReason) =>
            {
                ShowErrorPopup(failReason);
            });
        }

        /// <summary>
        /// Maps the server rank by its raw string. Any value other than Leader, CoLeader or Elder,
        /// including an unknown one, becomes Member.
        /// </summary>
        private Grade ConvertRankToGrade(EvtaRel.GuildRank rank)
        {
            switch(rank.RawValue)
            {
                case "Leader":
                    return Grade.Leader;
                case "CoLeader":
                    return Grade.CoLeader;
                case "Elder":
                    return Grade.Elder;
                default:
                    return Grade.Member;
            }
        }

        /// <summary>
        /// Inverse of ConvertRankToGrade, with Member as the fallback for any other grade.
        /// </summary>
        private EvtaRel.GuildRank ConvertGradeToRank(Grade grade)
        {
            switch (grade)
            {
                case Grade.Leader:
                    return EvtaRel.GuildRank.Leader;
                case Grade.CoLeader:
                    return EvtaRel.GuildRank.CoLeader;
                case Grade.Elder:
                    return EvtaRel.GuildRank.Elder;
                default:
                    return EvtaRel.GuildRank.Member;
            }
        }

        /// <summary>
        /// Null or empty reasons are dropped without a popup. Any other reason goes to the modal
        /// module together with the guild error path prefix used for localization.
        /// </summary>
        private void ShowErrorPopup(string failReason)
        {
            if(failReason.IsNullOrEmpty())
            {
                return;
            }

            ModalModule.ShowErrorPopupMessage showErrorPopupMessage = new ModalModule.ShowErrorPopupMessage();
            showErrorPopupMessage.LocalizePath = "Text/Guild/Popup/Error/";
            showErrorPopupMessage.FailReason = failReason;
            showErrorPopupMessage.Dispatch();
        }

        #endregion
    }
}
