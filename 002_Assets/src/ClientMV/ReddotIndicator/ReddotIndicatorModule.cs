/*
 * Keeps the red-dot notification state for the client and mirrors it to PlayerPrefs. IndicatorData
 * holds one flag per content type plus name sets for cards and leaders. Each Update* method reads
 * one source (server data, another module, a query or an RPC) and passes the result to
 * UpdateIndicator. UpdateIndicator sends guild types to SetGuildIndicator and all other types to
 * SetContentIndicator; both store the flag and then recompute the aggregate bottom-menu button for
 * that type. The card and leader sets feed the deck editor button instead. InitModule must run
 * first, because it creates IndicatorData and resolves every module reference the other methods
 * use.
 */
using ClientMV.Data;
using ClientMV.DailyMission;
using ClientMV.Protocol;
using ClientMV.UI;
using ClientMV.UI.Modal;
using static ClientMV.UI.Guild.GuildMessage;
using EvtaRel;
using Melvezo;
using SELRINOR.Network;
using ZenviRen;
using ZenviRen.Data;
using DrasaBex;
using System;
using System.Collections.Generic;
using System.Linq;
using MainMenu = ClientMV.UI.MainMenu;

namespace ClientMV.ReddotIndicator
{
    using static ClientMV.Data.DB;
    /// <summary>
    /// Module whose references to other modules are resolved in InitModule through FindModule, so
    /// none of the public methods work before that call.
    /// </summary>
    class ReddotIndicatorModule : Module
    {
        /// <summary>
        /// These prefixes are joined to a name by CreateIndicatorKey with no separator, giving
        /// PlayerPrefs keys such as "Indicator_Card_" followed by a card's raw name.
        /// </summary>
        public readonly string ContentIndicatorKey = "Indicator_Content_";
        public readonly string CardIndicatorKey = "Indicator_Card_";
        public readonly string LeaderIndicatorKey = "Indicator_Leader_";
        public readonly string NoticeIndicatorKey = "Indicator_Notice_";

        public static readonly string NEW_MARK_ON = "NewMarkOn";
        public static readonly string NEW_MARK_OFF = "NewMarkOff";

        /// <summary>
        /// Holds ContentStatus, a per-type flag map, and the CardStatus, CardBookStatus,
        /// CardEnhanceStatus and LeaderStatus name collections. It stays null until InitModule
        /// runs, which is why GetContentStatus and CheckAndUpdateBottomDeckEditorMenuStatus guard
        /// against null.
        /// </summary>
        public ReddotIndicatorData IndicatorData { get; private set; }

        private ServerDataModule serverData;
        private PlayerPrefsModule playerPrefsModule;
        private ShopModule shopModule;
        private DailyMissionMainModule dailyMissionMainModule;
        private MailModule mailModule;
        private CardModule cardModule;
        private CollectionModule collectionModule;
        private EventNewsModule eventNewsModule;

        /// <summary>
        /// Time watermark for the card badges. A card that has no persisted flag gets a badge only
        /// if it was created or updated at or after this time. The watermark starts at InitModule
        /// and moves forward at the end of each UpdateCardIndicatorStatus.
        /// </summary>
        private Timestamp newCardTime;

        public bool IsInit { get; private set; }

        public void InitModule()
        {
            // A fresh instance drops every in-memory set from any earlier initialisation.
            // Persisted card and leader flags come back only through UpdateCardIndicatorStatus and
            // LoadLeaderIndicatorStatus.
            IndicatorData = new ReddotIndicatorData();

            serverData = FindModule<ServerDataModule>();
            playerPrefsModule = FindModule<PlayerPrefsModule>();

            shopModule = FindModule<ShopModule>();
            dailyMissionMainModule = FindModule<DailyMissionMainModule>();
            mailModule = FindModule<MailModule>();
            cardModule = FindModule<CardModule>();
            collectionModule = FindModule<CollectionModule>();
            eventNewsModule = FindModule<EventNewsModule>();

            // Starting the watermark at init time means cards that existed before this session get
            // a badge only if their PlayerPrefs flag was already set.
            newCardTime = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);

            IsInit = true;
        }

        /// <summary>
        /// Only clears IsInit. IndicatorData and the module references stay as they are, so the
        /// module still works until InitModule builds a new state.
        /// </summary>
        public void Reset()
        {
            IsInit = false;
        }

        /// <summary>
        /// Single entry point used by every Update* method. The guild/content split decides whether
        /// GuildModule's static state array is also written.
        /// </summary>
        public void UpdateIndicator(IndicatorData type, bool isIndicate)
        {
            if (type.IsGuildType())
            {
                SetGuildIndicator(type, isIndicate);
            }
            else
            {
                SetContentIndicator(type, isIndicate);
            }
        }

        #region Get Status

        public void UpdateDailyMissionIndicator()
        {
            // The lock check returns early only when the query succeeds and reports the content as
            // locked. If the query itself fails, the method goes on as if the content were
            // unlocked. The same pattern is used by the other stage and mission checks below.
            UnlockMessage.IsAvailableProgressQuery isAvailableQuery = new UnlockMessage.IsAvailableProgressQuery("DailyMission", false);
            if (isAvailableQuery.Query() == true && isAvailableQuery.IsAvailable == false)
            {
                return;
            }

            var completedMissions = dailyMissionMainModule.GetCompletedMissions();
            // Every call dispatches a ClearGoal alert again for each completed mission, so calling
            // this repeatedly repeats the alerts.
            foreach (var item in completedMissions)
            {
                new AlertGoalModule.ClearGoal
                {
                    Name = item.Data.Name,
                    Comment = LocalizationDataRepository.TranslateText(item.GetTitleKey()),
                    Move = MVStateModule.State.MainMenu,
                    Menu = "DailyMission/Show"
                }.Dispatch();
            }

            UpdateIndicator(ClientMV.Data.IndicatorData.DailyMission, completedMissions.Any());
        }

        public void UpdateAttendanceIndicatorStatus()
        {
            // The attendance module is looked up on each call rather than cached. If it is absent,
            // the AttendanceCheck flag is left unchanged.
            var attendanceModule = FindModule<AttendanceCheckModule>();
            if (attendanceModule != null)
            {
                UpdateIndicator(ClientMV.Data.IndicatorData.AttendanceCheck, attendanceModule.HasNotReceivedReward());
            }
        }

        public void UpdateMailIndicatorStatus()
        {
            var mails = mailModule.GetMails();
            // The badge is on while the mail module returns at least one mail, whatever state
            // those mails are in.
            bool IsMailIndicator = mails.Any();

            UpdateIndicator(ClientMV.Data.IndicatorData.Mail, IsMailIndicator);

            // Must run after the Mail flag is set, because CheckAndUpdateShopIndicator reads the
            // Mail status to decide the shop badge.
            CheckAndUpdateShopIndicator();
        }

        public void UpdateFriendIndicatorStatus()
        {
            var hasFriendRequest = new HasFriendRequestQuery();
            // If the query fails, the Friend flag keeps its previous value instead of being
            // cleared.
            if (hasFriendRequest.Query())
            {
                UpdateIndicator(ClientMV.Data.IndicatorData.Friend, hasFriendRequest.HasFriendRequest);
            }
        }

        public void UpdateGuildIndicatorStatus()
        {
            // Key "Indicator_Content_IsInGuild" stores the membership last seen. Comparing it with
            // the server value catches both joining and leaving.
            var key = CreateContentIndicatorKey("IsInGuild");
            var isInGuildPlayerPrefs = playerPrefsModule.GetBool(key);

            bool isInGuild = serverData.User.Account.TryRead().isInGuild;
            // 가입 여부가 서로 다른 경우에만 알림이 뜬다.
            if (isInGuildPlayerPrefs != isInGuild)
            {
                // The stored value is updated at once, so the next call sees no change and does
                // not raise the badge again. This method only ever turns GuildJoin on, never off.
                playerPrefsModule.SaveBoolIfChanged_Reddot(key, isInGuild);
                
                UpdateIndicator(ClientMV.Data.IndicatorData.GuildJoin, true);
            }
        }

        public void UpdateGuildJoinRequestIndicatorStatus()
        {
            var account = serverData.User.Account.TryRead();
            if (account.isInGuild == true)
            {
                // Only members reach the RPC. The account row read before the call supplies the
                // userId that the callback looks for.
                var rpc = FindModule<RPCModule>().Guild;
                rpc.SyncAsync(0,
                    result =>
                    {
                        // The callback acts only when the current user appears in the member list
                        // with a rank of CoLeader or higher.
                        var leaderMember = result.response.users.Find(member => 
                            member.userId == account.userId &&
                            member.rank >= EvtaRel.GuildRank.CoLeader);
                        if (leaderMember != null)
                        {
                            // The badge is only ever turned on here; an empty request list leaves
                            // the existing flag as it is.
                            if(result.response.requests.Any() == true)
                            {
                                UpdateIndicator(ClientMV.Data.IndicatorData.GuildJoinRequest, true);
                            }
                            // Dispatched for every co-leader or leader, even when there are no
                            // requests, so the join-request UI can refresh either way.
                            var message = new UpdateJoinRequestReddotUI();
                            message.Dispatch();
                        }
                    },
                    err =>
                    {
                        // On failure the error is only logged and the GuildJoinRequest flag is
                        // left untouched.
                        Trace.Error(err.msg);
                    });
            }
        }

        public void UpdateGuildChatIndicatorStatus()
        {
            var serverData = FindModule<ServerDataModule>();
            var isInGuild = serverData.User.Account.TryRead().isInGuild;
            if(isInGuild == false)
            {
                return;
            }

            var playerPrefs = FindModule<PlayerPrefsModule>();
            // The id of the last chat item seen is stored under "guild_last_chat_id", defaulting
            // to 0. Only the first returned item is compared: with a stored 40, a first index of
            // 42 raises the badge, while 40 does nothing.
            var lastChatId = playerPrefs.GetInt("guild_last_chat_id", 0);
            var rpc = FindModule<RPCModule>().GuildChat;
            rpc.ReadRecentChatItemsAsync(lastChatId,
                ret =>
                {
                    if (ret.items.IsEmpty() == false && ret.items.First().Index > lastChatId)
                    {
                        UpdateIndicator(ClientMV.Data.IndicatorData.GuildChat, true);
                    }
                },
                err =>
                {
                    Trace.Error(err.msg);
                });
        }

        public void UpdateGuildCardRequestableIndicatorStatus()
        {
            var serverData = FindModule<ServerDataModule>();
            var isInGuild = serverData.User.Account.TryRead().isInGuild;
            if (isInGuild == false)
            {
                return;
            }

            // Persisted flag meaning the requestable notice was already raised. It is read with
            // the plain PlayerPrefs accessor, not the _Reddot variant.
            bool requestableFlag = playerPrefsModule.GetBool(GUILD_CARDREQUESTABLE_PLAYERPREFS_KEY, false);
            bool isRequestable = false;

            var cardRequest = serverData.User.CardRequest.TryRead();
            // Having no card-request row counts as requestable. The badge then appears only once,
            // until the stored flag is false again.
            if (cardRequest == null)
            {
                isRequestable = true;
            }
            else
            {
                var curTime = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
                // Once the request has expired, the stored flag is ignored. Every call while it
                // stays expired re-raises the badge and writes true again.
                if (cardRequest.expire <= curTime)
                {
                    requestableFlag = false;
                    isRequestable = true;
                }
                else
                {
                    // While the request has not yet expired, the expiry time is dispatched so a
                    // notice can be scheduled. isRequestable stays false, so no badge is raised
                    // now.
                    var msg = new ReserveGuidCardRequestAlram();
                    msg.CardRequestableTime = cardRequest.expire;
                    msg.Dispatch();
                }
            }
   
            if (isRequestable == true && requestableFlag == false)
            {
                // The prefs are written to disk only when the setter reports true.
                if (playerPrefsModule.SetBoolWithoutSave(GUILD_CARDREQUESTABLE_PLAYERPREFS_KEY, true) == true)
                {
                    playerPrefsModule.Save();
                }

                UpdateIndicator(ClientMV.Data.IndicatorData.GuildCardRequestable, true);
            }
        }

        /// <summary>
        /// Walks every owned card and rebuilds the badge sets. New cards and upgradable cards share
        /// one persisted key per card. The sets are only added to here; removal happens in
        /// RemoveCardIndicator.
        /// </summary>
        public void UpdateCardIndicatorStatus()
        {
            bool isSave = false;

            var allCards = cardModule.GetAllCards();
            foreach (var card in allCards)
            {
                var cardName = card.cardName.RawValue;
                var cardNewKey = CreateIndicatorKey(CardIndicatorKey, cardName);

                if (cardModule.IsNewCard(card) == true)
                {
                    // A flag that was already persisted keeps the card badged across sessions
                    // without any time check.
                    var isCardIndicatorOn = playerPrefsModule.GetBool_Reddot(cardNewKey, false);
                    if (isCardIndicatorOn == true)
                    {
                        IndicatorData.CardStatus.Add(cardName);
                    }
                    else if (card.firstCreatedAt >= newCardTime)
                    {
                        playerPrefsModule.SetBoolWithoutSave_Reddot(cardNewKey, true);
                        IndicatorData.CardStatus.Add(cardName);
                        IndicatorData.CardBookStatus.Add(cardName);

                        isSave = true;
                    }
                }

                if (CardLevelUpModule.IsUpgradable(cardName) == true)
                {
                    // Upgradable cards always enter the enhance set. GetCardEnhanceIndicatorStatus
                    // later also checks gold and max level before showing it.
                    IndicatorData.CardEnhanceStatus.Add(cardName);

                    var isCardIndicatorOn = playerPrefsModule.GetBool_Reddot(cardNewKey, false);
                    if (isCardIndicatorOn == true)
                    {
                        IndicatorData.CardStatus.Add(cardName);
                    }
                    else if (card.lastUpdatedAt >= newCardTime)
                    {
                        playerPrefsModule.SetBoolWithoutSave_Reddot(cardNewKey, true);
                        IndicatorData.CardStatus.Add(cardName);
                        isSave = true;
                    }
                }
            }

            // All flag writes from the loop are saved to disk in one call.
            if (isSave == true)
            {
                playerPrefsModule.Save();
            }

            // Moving the watermark to now means the next call only reacts to cards created or
            // updated after this pass.
            newCardTime = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC); // newCardTime 리셋
            CheckAndUpdateBottomDeckEditorMenuStatus();
        }

        /// <summary>
        /// Marks the given leaders as new and persists one flag per leader. Save runs even when the
        /// list is empty.
        /// </summary>
        public void UpdateLeaderIndicatorStatus(List<string> leaderNames)
        {
            foreach (string leaderName in leaderNames)
            {
                string newCardKey = CreateIndicatorKey(LeaderIndicatorKey, leaderName);
                playerPrefsModule.SetBoolWithoutSave_Reddot(newCardKey, true);
                IndicatorData.LeaderStatus.Add(leaderName);
            }

            playerPrefsModule.Save();
            CheckAndUpdateBottomDeckEditorMenuStatus();
        }

        /// <summary>
        /// Restores leader badges from PlayerPrefs for the leaders the server reports as owned. It
        /// only adds names and never removes any.
        /// </summary>
        public void LoadLeaderIndicatorStatus()
        {
            var leaderList = serverData.User.Leader.ReadAll();
            foreach (var leader in leaderList)
            {
                var leaderName = leader.leaderName.RawValue;
                var leaderNewKey = CreateIndicatorKey(LeaderIndicatorKey, leaderName);

                var isCardIndicatorOn = playerPrefsModule.GetBool_Reddot(leaderNewKey, false);
                if (isCardIndicatorOn == true)
                {
                    IndicatorData.LeaderStatus.Add(leaderName);
                }
            }

            CheckAndUpdateBottomDeckEditorMenuStatus();
        }

        /// <summary>
        /// An unclaimed card-book reward raises NewCardBook and also sets the Mission bottom button
        /// directly when its flag is off. This bypasses the usual aggregation before
        /// UpdateIndicator runs it for NewCardBook's own bottom type.
        /// </summary>
        public void UpdateCollectionIndicatorStatus()
        {
            bool isIndicate = false;
            if (collectionModule.HasNotReceivedCardBookReward())
            {
                isIndicate = true;
                if (!IndicatorData.ContentStatus[ClientMV.Data.IndicatorData.Mission])
                {
                    UpdateBottomMenuIndicator(ClientMV.Data.IndicatorData.Mission, isIndicate);
                }
            }
            UpdateIndicator(ClientMV.Data.IndicatorData.NewCardBook, isIndicate);
        }

        public void UpdateNoticeIndicatorStatus()
        {
            bool isUpdate = false;

            var renewalModule = FindModule<CardRenewalModule>();

            var renewalEndTime = CardRenewalDataRepository.EndTime;

            // The key includes the renewal end time, so each renewal period gets its own key. This
            // method only tests whether the key exists and never writes it.
            var key = CreateIndicatorKey(NoticeIndicatorKey, renewalEndTime.ToString());
            var hasValueFlag = playerPrefsModule.HasKey(key);
            // Example: while the renewal window is valid and no key exists for its end time,
            // Notice is on. Once the key is written, or the window ends, Notice turns off.
            if (renewalModule.IsValidTime(false) == true && hasValueFlag == false)
            {
                isUpdate = true;
            }

            UpdateIndicator(ClientMV.Data.IndicatorData.Notice, isUpdate);
        }

        public void UpdateEventQuestIndicatorStatus()
        {
            // Clears the old marks first, so the final HasReddot reflects only what this pass
            // adds.
            eventNewsModule.CleanReddot();

            var events = eventNewsModule.GetEventNewsItems();
            foreach (var eventNews in events)
            {
                var eventQuestGroup = eventNews.LinkTarget;
                // News items whose LinkTarget is not a known quest group are skipped entirely.
                if (EventQuestDataRepository.EventQuestGroupDatas.ContainsKey(eventQuestGroup))
                {
                    var eventQuestDatas = EventQuestDataRepository.EventQuestDatas.Values.Where(x => x.Group == eventQuestGroup);
                    foreach (var eventQuestData in eventQuestDatas)
                    {
                        // Counts objectives whose Mission row exists with progress at or above its
                        // limit. A quest with zero objectives counts as fully complete, since 0
                        // equals 0.
                        int countAllMission = 0;
                        var objCount = eventQuestData.ObjectiveDatas.Count;
                        for (int i = 0; i < objCount; ++i)
                        {
                            var questMissionKey = new QuestKey(QuestType.Mission, eventQuestData.Name, i);
                            var questMissionRow = serverData.User.Quest.ReadByKey(questMissionKey);
                            if (questMissionRow != null && questMissionRow.progress >= questMissionRow.limit)
                            {
                                ++countAllMission;
                            }
                        }

                        // Example: 3 objectives with 2 done gives 2 against 3, so the else branch
                        // stops scanning this group. The quests are treated as a chain where an
                        // incomplete quest hides the ones after it.
                        if (countAllMission == objCount)
                        {
                            var questQuestKey = new QuestKey(QuestType.Quest, eventQuestData.Name, 0);
                            var questQuestRow = serverData.User.Quest.ReadByKey(questQuestKey);
                            // A fully complete quest whose Quest row is unrewarded marks both the
                            // group and the quest. The break then stops after the first claimable
                            // quest, while an already rewarded quest lets the scan move on to the
                            // next.
                            if (questQuestRow != null && questQuestRow.rewarded == false)
                            {
                                eventNewsModule.AddReddot(eventQuestGroup);
                                eventNewsModule.AddReddot(eventQuestData.Name);

                                new AlertGoalModule.ClearGoal
                                {
                                    Name = eventQuestData.Name,
                                    Comment = LocalizationDataRepository.TranslateText(eventQuestData.TitleKey),
                                    Move = MVStateModule.State.EventMode,
                                }.Dispatch();

                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }

                    // Indexing is safe here because ContainsKey was checked above. Groups with
                    // products get a separate check on their QuestGroup row.
                    var eventQuestGroupData = EventQuestDataRepository.EventQuestGroupDatas[eventQuestGroup];
                    if (eventQuestGroupData.ProductDatas.Any())
                    {
                        var questMissionKey1 = new QuestKey(QuestType.QuestGroup, eventQuestGroup, 0);
                        var questMissionRow = serverData.User.Quest.ReadByKey(questMissionKey1);

                        // The shop mark needs a row that exists, has progress at or above its
                        // limit and has not been rewarded.
                        var shopReddot = questMissionRow != null &&
                            questMissionRow.progress >= questMissionRow.limit &&
                            questMissionRow.rewarded == false;

                        if (shopReddot)
                        {
                            new AlertGoalModule.ClearGoal
                            {
                                Name = eventQuestGroupData.Name,
                                Comment = LocalizationDataRepository.TranslateText(eventQuestGroupData.TitleKey),
                                Move = MVStateModule.State.EventMode,
                            }.Dispatch();

                            eventNewsModule.AddReddot(eventQuestGroupData.Name);
                        }
                    }
                }
            }

            // EventQuest mirrors whatever marks the event news module now holds.
            UpdateIndicator(ClientMV.Data.IndicatorData.EventQuest, eventNewsModule.HasReddot());
        }

        public void UpdateEventStageIndicatorStatus()
        {
            bool isUpdate = false;

            var weekDayString = Enum.GetNames(typeof(DayOfWeek)); // 지금은 안쓰지만 주간 보상 처럼 배너에서 id로 묶을 주간 세트가 추가 될 가능성이 있어 넣어두었습니다.

            var events = eventNewsModule.GetEventNewsItems();
            foreach (var news in events)
            {
                // Any news item whose LinkTarget contains a weekday name, such as "Monday", is
                // skipped.
                if (weekDayString.Any(x => news.LinkTarget.Contains(x)))
                {
                    continue;
                }

                var id = news.LinkTarget;
                // The visible stage groups are recomputed for each news item using the current UTC
                // time. A news item with no matching visible group is skipped.
                var stageGroupList = EventModeDataRepository.GetVisibleStageGroupDataList(DateTime.UtcNow);
                var stageGroupData = stageGroupList.Find(x => x.Id == id);
                if (stageGroupData == null)
                {
                    continue;
                }

                foreach (var stageId in stageGroupData.StageIdList)
                {
                    var stageData = EventModeDataRepository.GetStageData(stageId);

                    var query = new EventModeModule.GetClearCountQuery { StageId = stageId };
                    if (query.Query())
                    {
                        // The badge is on as soon as one stage in any visible group is still
                        // available for its clear count. Both loops break at the first hit.
                        if (stageData.IsAvailable(query.ClearCount))
                        {
                            isUpdate = true;
                            break;
                        }
                    }
                    else
                    {
                        // 보여지는 스테이지인데 클리어 정보를 읽어올 수 없는 경우도 레드닷을 갱신해줍니다.
                        isUpdate = true;
                        break;
                    }
                }

                if (isUpdate)
                {
                    break;
                }
            }

            UpdateIndicator(ClientMV.Data.IndicatorData.EventStage, isUpdate);
        }

        public void UpdateDailyStageIndicatorStatus()
        {
            UnlockMessage.IsAvailableProgressQuery isAvailableQuery = new UnlockMessage.IsAvailableProgressQuery(MVStateModule.State.EventMode, false);
            if (isAvailableQuery.Query() == true && isAvailableQuery.IsAvailable == false)
            {
                return;
            }

            // The indicator is on whenever any current mission exists for the EventMode state.
            // When the content is locked the method returns early and leaves the flag as it was.
            var missions = dailyMissionMainModule.GetCurrentMissions(MVStateModule.State.EventMode);
            UpdateIndicator(ClientMV.Data.IndicatorData.DailyStage, missions.Any()); 
            }

        public void UpdateTrialIndicatorStatus()
        {
            UnlockMessage.IsAvailableProgressQuery isAvailableQuery = new UnlockMessage.IsAvailableProgressQuery(MVStateModule.State.Operation, false);
            if (isAvailableQuery.Query() == true && isAvailableQuery.IsAvailable == false)
            {
                return;
            }

            // The Operation state feeds the Challenge indicator.
            var missions = dailyMissionMainModule.GetCurrentMissions(MVStateModule.State.Operation);
            UpdateIndicator(ClientMV.Data.IndicatorData.Challenge, missions.Any());
        }

        public void UpdateChallengeIndicatorStatus()
        {
            UnlockMessage.IsAvailableProgressQuery isAvailableQuery = new UnlockMessage.IsAvailableProgressQuery(MVStateModule.State.ArenaPreparation, false);
            if (isAvailableQuery.Query() == true && isAvailableQuery.IsAvailable == false)
            {
                return;
            }

            // The ArenaPreparation state feeds the AdvancedArena indicator.
            var missions = dailyMissionMainModule.GetCurrentMissions(MVStateModule.State.ArenaPreparation);
            UpdateIndicator(ClientMV.Data.IndicatorData.AdvancedArena, missions.Any());
        }

        public void UpdateArenaIndicatorStatus()
        {
            UnlockMessage.IsAvailableProgressQuery isAvailableQuery = new UnlockMessage.IsAvailableProgressQuery(MVStateModule.State.RankStandby, false);
            if (isAvailableQuery.Query() == true && isAvailableQuery.IsAvailable == false)
            {
                return;
            }

            // The RankStandby state feeds the RankPVP indicator.
            var missions = dailyMissionMainModule.GetCurrentMissions(MVStateModule.State.RankStandby);
            UpdateIndicator(ClientMV.Data.IndicatorData.RankPVP, missions.Any());
        }

        public void UpdateSpecialOpsIndicatorStatus()
        {
            UnlockMessage.IsAvailableProgressQuery isAvailableQuery = new UnlockMessage.IsAvailableProgressQuery(MVStateModule.State.SpecialMission, false);
            if (isAvailableQuery.Query() == true && isAvailableQuery.IsAvailable == false)
            {
                // Unlike the methods above, a locked state here also clears a SpecialMission flag
                // that is still on.
                if (IndicatorData.ContentStatus[ClientMV.Data.IndicatorData.SpecialMission])
                {
                    UpdateIndicator(ClientMV.Data.IndicatorData.SpecialMission, false);
                }

                return;
            }

            var missions = dailyMissionMainModule.GetCurrentMissions(MVStateModule.State.SpecialMission);
            bool isIndicate = missions.Any();

            // When there are no current missions, an unclaimed special-card or star collection
            // reward still raises the badge. It also sets the Mission bottom button directly when
            // that is off.
            if (isIndicate == false)
            {
                if (collectionModule.HasNotReceivedCardReward(CollectionType.SpecialCard) ||
                    collectionModule.HasNotReceivedStarReward())
                {
                    isIndicate = true;
                    if (!IndicatorData.ContentStatus[ClientMV.Data.IndicatorData.Mission])
                    {
                        UpdateBottomMenuIndicator(ClientMV.Data.IndicatorData.Mission, isIndicate);
                    }
                }
            }
            UpdateIndicator(ClientMV.Data.IndicatorData.SpecialMission, isIndicate);
        }

        // NewCard 리스트 초기화
        public void RemoveCardIndicator()
        {
            // Consumes cardModule.RemoveNewCards: deletes each listed card's persisted flag and
            // empties the list afterwards. Only cards whose key existed leave CardStatus; the
            // card-book and enhance sets are not touched.
            bool isSave = false;

            List<string> cardNames = cardModule.RemoveNewCards;
            foreach (var cardName in cardNames)
            {
                var cardNewKey = CreateIndicatorKey(CardIndicatorKey, cardName);
                var result = playerPrefsModule.DeleteKeyWithoutSave(cardNewKey);

                if (result == true)
                {
                    isSave = true;
                    IndicatorData.CardStatus.Remove(cardName);
                }
            }
            cardModule.RemoveNewCards.Clear();

            // The save and the deck editor recompute happen only if at least one key was deleted.
            if (isSave == true)
            {
                playerPrefsModule.Save();
                CheckAndUpdateBottomDeckEditorMenuStatus();
            }
        }

        /// <summary>
        /// Clears the persisted flag and set entry for every leader the server reports, not only
        /// for the ones shown.
        /// </summary>
        public void RemoveLeaderIndicator()
        {
            var isSave = false;

            var leaderList = serverData.User.Leader.ReadAll();
            foreach (var leader in leaderList)
            {
                var leaderName = leader.leaderName.RawValue;
                var leaderKey = CreateIndicatorKey(LeaderIndicatorKey, leaderName);

                if (playerPrefsModule.DeleteKeyWithoutSave(leaderKey))
                {
                    IndicatorData.LeaderStatus.Remove(leaderName);

                    isSave = true;
                }
            }

            if (isSave == true)
            {
                playerPrefsModule.Save();
                CheckAndUpdateBottomDeckEditorMenuStatus();
            }
        }

        public bool GetCardIndicatorStatus(string cardName)
        {
            return IndicatorData.CardStatus.Contains(cardName);
        }

        public bool GetCardBookIndicatorStatus(string cardName)
        {
            return IndicatorData.CardBookStatus.Contains(cardName);
        }

        public void ClearCardBookIndicatorStatus()
        {
            IndicatorData.CardBookStatus.Clear();
        }

        /// <summary>
        /// Needs a successful gold query; otherwise it returns false. A card that is not owned is
        /// treated as level 1. Example: with maxCardLevel 10 and level 10 the result is false, even
        /// if the card is in the set and the gold is enough.
        /// </summary>
        public bool GetCardEnhanceIndicatorStatus(string cardName, int nextLevelUpGold)
        {
            var query = new MoneyModule.GetMoneyQuery(MoneyType.Gold.RawValue);
            if (query.Query() == true)
            {
                var card = cardModule.GetCard(cardName);
                var cardData = CardDataRepository.GetCardData(cardName);
                var currentLevel = card?.level ?? 1;
                var maxLevel = cardData.maxCardLevel == currentLevel;

                return IndicatorData.CardEnhanceStatus.Contains(cardName) && query.Money >= nextLevelUpGold && !maxLevel;
            }

            return false;
        }

        #endregion
        #region Set Status
        /// <summary>
        /// Returns false before InitModule has created IndicatorData.
        /// </summary>
        public bool GetContentStatus(IndicatorData data)
        {
            if (IndicatorData == null)
            {
                return false;
            }

            return IndicatorData.ContentStatus[data];
        }

        /// <summary>
        /// The flag is persisted under "Indicator_Content_" plus the type's name and written only
        /// if it changed. Mission types also tell the mission menu to refresh, and the bottom
        /// button for this type's group is then recomputed.
        /// </summary>
        public void SetContentIndicator(IndicatorData contentData, bool status)
        {
            var contentKey = CreateContentIndicatorKey(contentData); // PlayerPrefs upper lower prefix

            playerPrefsModule.SaveBoolIfChanged_Reddot(contentKey, status);
            IndicatorData.ContentStatus[contentData] = status;

            if (contentData.IsMissionType())
            {
                new ReddotMessage.UpdateMissionMenuIndicatorMessage
                {
                    Type = contentData,
                }.Dispatch();
            }
            CheckBottomMenuIndicatorStatus(contentData.GetBottomMenuIndicatorType());
        }

        /// <summary>
        /// Mirrors five guild types into GuildModule's static Guild_State array.
        /// GuildCardRequestable maps to the GuildDonateCard_Recharge slot, and all other types are
        /// ignored.
        /// </summary>
        public void SetGuildModuleState(IndicatorData contentData, bool status)
        {
            switch (contentData)
            {
                case ClientMV.Data.IndicatorData.GuildJoin:
                    GuildModule.Guild_State[(int)GuildModule.GuildStateType.GuildJoin] = status;
                    break;
                case ClientMV.Data.IndicatorData.GuildJoinRequest:
                    GuildModule.Guild_State[(int)GuildModule.GuildStateType.GuildJoinRequest] = status;
                    break;
                case ClientMV.Data.IndicatorData.DonateCard:
                    GuildModule.Guild_State[(int)GuildModule.GuildStateType.GuildDonateCard] = status;
                    break;
                case ClientMV.Data.IndicatorData.GuildChat:
                    GuildModule.Guild_State[(int)GuildModule.GuildStateType.GuildChat] = status;
                    break;
                case ClientMV.Data.IndicatorData.GuildCardRequestable:
                    GuildModule.Guild_State[(int)GuildModule.GuildStateType.GuildDonateCard_Recharge] = status;
                    break;
                default:
                    break;
            }
        }

        public void SetGuildIndicator(IndicatorData contentData, bool status)
        {
            // 길드 화면 진입시 다시 읽으므로
            var stateModule = FindModule<MVStateModule>();
            // While the Guild screen is open, true values for chat and card-requestable are
            // dropped. False values always go through.
            if (status == true && stateModule != null && stateModule.CurrentState == MVStateModule.State.Guild)
            {
                switch (contentData)
                {
                    case ClientMV.Data.IndicatorData.GuildChat:
                    case ClientMV.Data.IndicatorData.GuildCardRequestable:
                        // 길드 화면에서 얼리 리턴
                        return;
                }
            }

            // The order is: persist, copy into GuildModule, store in ContentStatus, then recompute
            // the Guild-group bottom button from the stored flags.
            var contentKey = CreateContentIndicatorKey(contentData); // PlayerPrefs upper lower prefix

            playerPrefsModule.SaveBoolIfChanged_Reddot(contentKey, status);
            SetGuildModuleState(contentData, status);
            IndicatorData.ContentStatus[contentData] = status;
            CheckBottomMenuIndicatorStatus(contentData.GetBottomMenuIndicatorType());
        }

        #endregion
        #region Update

        /// <summary>
        /// Maps a bottom type to its main-menu button and state. Types outside these four keep the
        /// Mission button with state None.
        /// </summary>
        public void UpdateBottomMenuIndicator(IndicatorData contendData, bool value)
        {
            if (!contendData.IsBottomMenuType())
            {
                return;
            }

            var buttonType = MainMenu.ButtonType.Mission;
            var state = MVStateModule.State.None;
            switch (contendData)
            {
                case ClientMV.Data.IndicatorData.Mission:
                    buttonType = MainMenu.ButtonType.Mission;
                    state = MVStateModule.State.MainMenu;
                    break;
                case ClientMV.Data.IndicatorData.DeckEditor:
                    buttonType = MainMenu.ButtonType.DeckEditor;
                    state = MVStateModule.State.DeckEditor;
                    break;
                case ClientMV.Data.IndicatorData.Guild:
                    buttonType = MainMenu.ButtonType.Community;
                    state = MVStateModule.State.Guild;
                    break;
                case ClientMV.Data.IndicatorData.Shop:
                    buttonType = MainMenu.ButtonType.Shop;
                    state = MVStateModule.State.Shop;
                    break;
            }

            var available = true;
            // The Mission button is never lock-checked. For the others a failed query counts as
            // available, while a locked state leaves the flag and the button unchanged.
            if (buttonType != MainMenu.ButtonType.Mission)
            {
                var query = new UnlockMessage.IsAvailableProgressQuery(state, false);
                if (query.Query() == true)
                {
                    available = query.IsAvailable;
                }
            }

            if (available)
            {
                var originalValue = IndicatorData.ContentStatus[contendData];
                // ContentStatus for the bottom type also serves as the last value sent to the
                // button. A message is dispatched only when that value changes.
                if (originalValue != value)
                {
                    this.IndicatorData.ContentStatus[contendData] = value;

                    new ReddotMessage.SetBottomMenuIndictorCall
                    {
                        IndicatorType = contendData,
                        Type = buttonType,
                        Value = value,
                    }.Dispatch();
                }
            }
        }

        /// <summary>
        /// Only Mission, Shop and Guild are recomputed here. The deck editor button is handled by
        /// CheckAndUpdateBottomDeckEditorMenuStatus.
        /// </summary>
        public void CheckBottomMenuIndicatorStatus(IndicatorData type)
        {
            if (!type.IsBottomMenuType())
            {
                return;
            }

            switch (type)
            {
                case ClientMV.Data.IndicatorData.Mission:
                    CheckAndUpdateBottomMenuStatus(IndicatorDataExtMethod.IsMissionType, ClientMV.Data.IndicatorData.Mission);
                    break;
                case ClientMV.Data.IndicatorData.Shop:
                    CheckAndUpdateBottomMenuStatus(IndicatorDataExtMethod.IsShopType, ClientMV.Data.IndicatorData.Shop);
                    break;
                case ClientMV.Data.IndicatorData.Guild:
                    CheckAndUpdateBottomMenuStatus(IndicatorDataExtMethod.IsGuildType, type);
                    break;
            }
        }

        public void CheckAndUpdateShopIndicator()
        {
            bool isUpdate = false;
            // Any item in these three shops with ShowIndicator set raises the shop badge. The
            // break keeps the first true result, since isUpdate is overwritten on each pass.
            List<string> checkShopTypes = new List<string>()
            {
                ShopType.DailyOffer,
                ShopType.GoldRecharge,
                ShopType.PersonalChest
            };
            foreach (var shopType in checkShopTypes)
            {
                var checkShopData = shopModule.GetShopItems(shopType);

                isUpdate = checkShopData.Exists(x => x.ShowIndicator);
                if (isUpdate)
                {
                    break;
                }
            }

            // An active Mail flag also lights the shop badge, which is why mail updates call this
            // method.
            if (GetContentStatus(ClientMV.Data.IndicatorData.Mail))
            {
                isUpdate = true;
            }

            // When nothing needs showing, each free-item flag is cleared only if it is currently
            // on, which avoids redundant PlayerPrefs writes.
            if(!isUpdate)
            {
                if(GetContentStatus(ClientMV.Data.IndicatorData.ShopFreeBoosterPackAvaliable))
                {
                    UpdateIndicator(ClientMV.Data.IndicatorData.ShopFreeBoosterPackAvaliable, false);
                }

                if (GetContentStatus(ClientMV.Data.IndicatorData.ShopFreeGoldAvailable))
                {
                    UpdateIndicator(ClientMV.Data.IndicatorData.ShopFreeGoldAvailable, false);
                }

                if (GetContentStatus(ClientMV.Data.IndicatorData.ShopFreeVaultKeyAvailable))
                {
                    UpdateIndicator(ClientMV.Data.IndicatorData.ShopFreeVaultKeyAvailable, false);
                }
            }

            UpdateIndicator(ClientMV.Data.IndicatorData.ShopItemUpdated, isUpdate);
        }

        /// <summary>
        /// The bottom flag is the OR of every ContentStatus entry that matches the predicate and is
        /// on. It stops at the first match.
        /// </summary>
        private void CheckAndUpdateBottomMenuStatus(Func<IndicatorData, bool> checkFunc, IndicatorData bottomType)
        {
            bool isUpdate = false;

            foreach (KeyValuePair<IndicatorData, bool> content in IndicatorData.ContentStatus)
            {
                var data = content.Key;

                if (checkFunc.Invoke(data) && content.Value == true)
                {
                    isUpdate = true;
                    break;
                }
            }

            UpdateBottomMenuIndicator(bottomType, isUpdate);
        }

        public void CheckAndUpdateBottomDeckEditorMenuStatus()
        {
            if (IndicatorData == null)
            {
                return;
            }

            var isUpdate = false;

            foreach (KeyValuePair<IndicatorData, bool> content in IndicatorData.ContentStatus)
            {
                var data = content.Key;

                if (data.IsDeckEditorType() && content.Value == true)
                {
                    isUpdate = true;
                    break;
                }
            }

            // If HasDeckEditorIndicator returns true, the button is on whatever the content flags
            // say.
            bool isLeaderOff = IndicatorData.HasDeckEditorIndicator();
            var updateValue = isLeaderOff ? true : isUpdate;
            UpdateBottomMenuIndicator(ClientMV.Data.IndicatorData.DeckEditor, updateValue);
        }

        #endregion
        #region Create Key

        public string CreateContentIndicatorKey(IndicatorData data)
        {
            return CreateIndicatorKey(ContentIndicatorKey, data.ToString());
        }

        public string CreateContentIndicatorKey(string custumKey)
        {
            return CreateIndicatorKey(ContentIndicatorKey, custumKey);
        }

        /// <summary>
        /// Plain concatenation: for example, ContentIndicatorKey with GuildChat gives
        /// "Indicator_Content_GuildChat".
        /// </summary>
        public string CreateIndicatorKey(string indicatorKey, string data)
        {
            return string.Format("{0}{1}", indicatorKey, data);
        }

        /// <summary>
        /// Used with the plain PlayerPrefs accessors, not the _Reddot variants used for the
        /// prefixed keys.
        /// </summary>
        public readonly static string GUILD_CARDREQUESTABLE_PLAYERPREFS_KEY = "guild_card_requestable_notice";
        #endregion
    }
}
