/*
 * Turns guild chat items read through GuildChatModule into client chat display data, and passes
 * them to the UI by dispatching messages. It keeps a local list of chat data with at most one
 * entry per chat index, sorted by index. It also tracks the lowest and highest chat index seen.
 * The highest index is the cursor for recent reads, sends, card requests and donations, and the
 * lowest is the cursor for paging back to older chat. Incoming GuildChatMessage events either
 * rebuild one item or pull recent items, and request handlers reply with copies of the whole list.
 * The module also decides whether a card request can still be donated to and whether a card rarity
 * can be requested today, and it builds the card request popup list in rows of four using the last
 * chosen sort and filter.
 */
namespace ClientMV.UI.Guild
{
    using EvtaRel;
    using EpochDateBorder = EvtaRel.EpochDateBorder;
    using EvtaRel.Data;
    using Melvezo;
    using SELRINOR.Network;
    using ClientMV.Data;
    using ClientMV.Protocol;
    using ClientMV.UI.DeckEditor;
    using DrasaBex;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using UnityEngine;

    public class GuildChatUIModule : Module
    {
        #region Fields
        [Injection]
        private ServerDataModule                serverData;
        [Injection]
        private CardModule                      cardModule;
        [Injection]
        private GuildModule                     guildModule;
        [Injection]
        private GuildSceneModule                guildSceneModule;
        [Injection]
        private GuildChatModule                 guildChatModule;

        /// <summary>
        /// Local cache of display data. After any ReadChatData call with a non-empty batch it is in
        /// ascending ChatIndex order. Request replies get copies of it, while the update handlers
        /// below replace or modify its entries in place.
        /// </summary>
        private List<IChatData>                 ChatDataList = new List<IChatData>();
        /// <summary>
        /// Smallest chat index among processed items, or null before the first batch. It is lowered
        /// even for items that CreateChatData drops, for example an expired card request, because
        /// the index updates in ReadChatData sit outside the null check.
        /// </summary>
        private long?                           ChatBeforeIndex;
        /// <summary>
        /// Largest chat index among processed items, or null before the first batch. Sending,
        /// requesting and donating all need it to have a value, and otherwise report NOT_IN_GUILD.
        /// </summary>
        private long?                           ChatLastIndex;

        /// <summary>
        /// Sort and filter for the card request popup persist between openings. OnRegistered starts
        /// them at Rarity and None, and the Sort and ApplyFilter handlers overwrite them.
        /// </summary>
        private SortType                        sortType;
        private FilterData                      filterData;

        #endregion

        public override void OnRegistered()
        {
            base.OnRegistered();

            sortType = SortType.Rarity;
            filterData = FilterData.None;
        }

        #region Handler
        [Handler]
        void OnHander(GuildMessage.JoiningGuild msg)
        {
            // Only a leave resets state. Nulling both cursors makes the next ReadChatData seed
            // them again from the first item it sees, so chat from the previous guild no longer
            // affects paging.
            if (msg.IsJoin == false)
            {
                ChatBeforeIndex = null;
                ChatLastIndex = null;
                ChatDataList = new List<IChatData>();
            }
        }

        [Handler]
        void OnHandler(GuildChatMessage msg)
        {
            // Chat events that arrive while the user is outside a guild are dropped without any
            // read.
            if (guildModule.IsInGuild == false)
            {
                return;
            }
            
            if (msg.Update)         // Message Update
            {
                // Update path: re-read the single item at msg.ChatIndex and either replace its
                // display data or tell the UI to remove it.
                guildChatModule.ReadChatItem(msg.ChatIndex,
                    (chatItem) => {
                        var chatCardRequest = chatItem as ChatItemCardRequest;
                        // Only a valid card request is rebuilt, and an invalid one is treated as
                        // removed. CreateChatData can still return null for an expired request,
                        // which also ends in the removal branch.
                        var chatData = chatCardRequest.Valid ? CreateChatData(chatItem) : null;
                        if (chatData != null)
                        {

                            {
                                var updateMsg = new GuildMessage.UpdateChatItem();
                                updateMsg.ChatIndex = msg.ChatIndex;
                                updateMsg.ChatData = chatData;
                                updateMsg.Dispatch();
                            }

                            // The cached entry is replaced only if that index is already in the
                            // list. An item not yet cached is not added here, so the list's
                            // ordering and the cursors stay as they were.
                            var chatIndex = ChatDataList.FindIndex((item) => { return item.ChatIndex == chatItem.Index; });
                            if (chatIndex != -1)
                            {
                                ChatDataList[chatIndex] = chatData;
                            }
                        }
                        else
                        {
                            var removeMsg = new GuildMessage.RemoveChatItem();
                            removeMsg.ChatIndex = msg.ChatIndex;
                            removeMsg.Dispatch();
                        }
                    },
                    (failReason) => {
                        ShowErrorPopup(failReason);
                        // 길드 채팅 업데이트 실패
                        Debug.Log($"길드 채팅 업데이트 실패, reason : {failReason}");
                    });

                // Card sync is issued right after ReadChatItem rather than from its callback, so
                // it does not depend on the read's outcome.
                guildChatModule.SyncCardAsync(() => { Debug.Log("카드 업데이트 성공"); }, (failReason) => { ShowErrorPopup(failReason); Debug.Log($"카드 업데이트 실패, reason : {failReason}"); });
            }
            else                    // new Message
            {
                // ++ ChatData
                guildChatModule.ReadRecentChatItems(ChatLastIndex,
                    (GuildChatList) => {
                        // New-message path: reads items after ChatLastIndex, which is null on the
                        // very first read. ReadChatData runs with notification on, so each newly
                        // cached item also dispatches a ReceiveChatData.
                        this.ReadChatData(GuildChatList);
                    },
                    (failReason) => {
                        ShowErrorPopup(failReason);
                        // 길드 채팅 채팅 리스트 읽기 실패
                        Debug.Log($"길드 채팅 리스트 읽기 실패, reason : {failReason}");
                    });
            }
        }

        [Handler]
        void OnHandler(GuildMessage.UpdateCardRequestChat msg)
        {
            // Recomputes Dominateable for every cached card request with the same rule
            // CreateChatData uses, so the two places must stay in step. Example: DailyDonateLimit
            // 5, three donations today, a rarity limit of 2 and two donations already to this
            // request gives 3<5 true and 2<2 false, so false.
            foreach(var chatData in ChatDataList)
            {
                if(chatData.ChatType != ChatType.Request_Card)
                {
                    continue;
                }

                var data = chatData as ChatData_RequestCard;
                var requestData = DB.GuildDataRepository.GuildLevelDataDic[guildSceneModule.MyGuildData.GuildLevel];
                var donatedCardData = serverData.User.GuildDailyStorage.TryRead();

                int maxDonate = requestData.DailyDonateLimit;
                int donatedCount = 0;
                // The stored daily count applies only if its date equals today's guild-border
                // epoch date. Otherwise it counts as 0, so the daily limit resets at that border.
                if (donatedCardData != null && donatedCardData.date == EpochDate<EpochDateBorder.BorderGuild>.FromTimestamp(Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC)))
                {
                    donatedCount = donatedCardData.cardDonationCount;
                }

                var cardData = DB.CardDataRepository.GetCardData(data.CardName);
                // The per-request cap comes from the CardDonateList entry whose rarity matches the
                // requested card.
                int cardRarityMaxDonate = requestData.CardDonateList.Find((donateData) => { return donateData.CardRarity == cardData.rarity; }).Count;
                int cardRarityDonatedCount = 0;

                // The donation count key joins the current guild account and the chat index, so
                // counts are tracked per guild and per request. A missing dictionary or key means
                // zero donations so far.
                var key = $"{guildModule.CurrentGuildAccount}_{data.ChatIndex}";
                if (guildSceneModule.CardDonateDic != null && guildSceneModule.CardDonateDic.ContainsKey(key))
                {
                    cardRarityDonatedCount = guildSceneModule.CardDonateDic[key].count;
                }

                data.Dominateable = (donatedCount < maxDonate) && (cardRarityDonatedCount < cardRarityMaxDonate);

                // An update is dispatched for every card request, whether or not its flag changed.
                GuildMessage.UpdateChatItem updateChatMsg = new GuildMessage.UpdateChatItem();
                updateChatMsg.ChatIndex = chatData.ChatIndex;
                updateChatMsg.ChatData = data;
                updateChatMsg.Dispatch();
            }
        }

        [RequestHandler]
        void OnHandler(GuildMessage.RequestChatDataList msg)
        {
            // Returns without Reply when not in a guild, and the failure callback below does not
            // reply either.
            if(guildModule.IsInGuild == false)
            {
                return;
            }

            guildChatModule.ReadRecentChatItems(ChatLastIndex,
                (GuildChatList) =>
                {
                    bool isReceivedMsg = false;
                    // Notification is off because the caller receives the whole list in the reply.
                    // The reply holds copies of all cached items, not only the ones just read.
                    msg.ChatDataList = this.ReadChatData(GuildChatList, isReceivedMsg);
                    msg.Reply();
                },
                (failReason) => {
                    ShowErrorPopup(failReason);
                    // 길드 채팅 채팅 리스트 읽기 실패
                    Debug.Log($"길드 채팅 리스트 읽기 실패, reason : {failReason}");
                });
        }

        [RequestHandler]
        void OnHandler(GuildMessage.RequestPrevChatDataList msg)
        {
            // A null cursor becomes 0, so nothing is requested before a first batch has been read,
            // or once the cursor is at or below 0. No Reply is sent in that case.
            long beforeIndex = ChatBeforeIndex ?? 0;
            if (guildModule.IsInGuild == false || beforeIndex <= 0)
            {
                return;
            }

            // ReadChatData lowers ChatBeforeIndex to the smallest index returned, so repeated
            // requests page further back. The reply again carries the full merged list.
            guildChatModule.ReadChatItems(beforeIndex,
                (GuildChatList) =>
                {
                    bool isReceivedMsg = false;
                    msg.ChatDataList = this.ReadChatData(GuildChatList, isReceivedMsg);
                    msg.Reply();
                },
                (failReason) => {
                    ShowErrorPopup(failReason);
                    // 길드 이전 채팅 리스트 읽기 실패
                    Debug.Log($"길드 이전 채팅 리스트 읽기 실패, reason : {failReason}");
                });
        }

        [Handler]
        void OnHandler(GuildMessage.SendChatData msg)
        {
            // Both conditions are needed because SendChatMessage takes the last index. A member
            // whose chat has not been read yet also gets the NOT_IN_GUILD popup.
            if(guildModule.IsInGuild && ChatLastIndex.HasValue)
            {
                // The returned chat list is merged with notification on, so the sent message
                // reaches the UI through ReceiveChatData like any other new item.
                guildChatModule.SendChatMessage(ChatLastIndex.Value, msg.ChatData.ChatText,
                    (GuildChatList) => {
                        this.ReadChatData(GuildChatList);
                    },
                    (failReason) => {
                        ShowErrorPopup(failReason);
                        // 길드 채팅 SEND 실패
                        Debug.Log($"길드 채팅 SEND 실패, reason : {failReason}");
                    });
            }
            else
            {
                ShowErrorPopup("NOT_IN_GUILD");

                // 길드에 가입되어 있지 않습니다.
                Debug.Log("길드에 가입되어 있지 않습니다.");
            }
        }

        [Handler]
        void OnHandler(GuildMessage.Call_RequestCardListPopup msg)
        {
            var message = new RequestCardListPopup.Show();
            message.GuildLevel = guildSceneModule.MyGuildData.GuildLevel;
            message.SortType = sortType;
            message.FilterData = filterData;
            // The popup opens with the stored sort and filter, so it shows the same arrangement as
            // last time.
            message.DataList = GetRequestCardScrollDataList(sortType, filterData);
            message.Dispatch();
        }

        [Handler]
        void OnHandler(UI.CardSortPopup.Sort msg)
        {
            // The sort is stored before rebuilding so a later reopen keeps it, and the current
            // filter is reused unchanged.
            sortType = msg.SortType;

            var message = new RequestCardListPopup.Update();
            message.SortType = msg.SortType;
            message.FilterData = this.filterData;
            message.DataList = GetRequestCardScrollDataList(msg.SortType, this.filterData);
            message.Dispatch();
        }

        [Handler]
        void OnHandler(CardFilterPopup.ApplyFilter msg)
        {
            // The filter is stored the same way, and the current sort is kept.
            filterData = msg.FilterData;

            var message = new RequestCardListPopup.Update();
            message.SortType = sortType;
            message.FilterData = msg.FilterData;
            message.DataList = GetRequestCardScrollDataList(sortType, msg.FilterData);
            message.Dispatch();
        }

        [Handler]
        void OnHandler(GuildMessage.RequestCard msg)
        {
            if (guildModule.IsInGuild && ChatLastIndex.HasValue)
            {
                // Runs after a successful request. It merges the returned chat, schedules a
                // GuildCardRequest local push with hour 10 and min 0, refreshes the card request
                // row if serverData is present, and then asks for the guild card request reddot to
                // be updated.
                void OnSuccess(List<GuildChatItem> GuildChatList)
                {
                    ReadChatData(GuildChatList);

                    var toyLocalPush = new Melvezo.ToyModule.ToyLocalPush();
                    toyLocalPush.localPushType              = Melvezo.ToyModule.LocalPushType.GuildCardRequest;
                    toyLocalPush.pushMsg                    = DB.LocalizationDataRepository.TranslateText("Text/Push/GuildCardRequest");
                    toyLocalPush.hour                       = 10;
                    toyLocalPush.min                        = 0;
                    toyLocalPush.Dispatch();
                    
                    if (serverData != null)
                    {
                        var rowMsg = new GuildChatUI.UpdateCardRequestRow();
                        rowMsg.CardRequestRow = serverData.User.CardRequest.TryRead();
                        rowMsg.Dispatch();
                    }

                    var guildCardRequestReddotMessage = new ReddotMessage.UpdateGuildCardRequestReddotCall();
                    guildCardRequestReddotMessage.Dispatch();
                }

                // The cursor is read into a local before RequestCard, and that local is the value
                // passed with the request.
                var lastChatIndex = ChatLastIndex.Value;
                guildChatModule.RequestCard(lastChatIndex, msg.CardRow.cardName, OnSuccess,
                (failReason) => {
                    ShowErrorPopup(failReason);
                    // 카드 요청 실패
                    Debug.Log($"카드 요청 실패, reason : {failReason}");
                });
            }
            else
            {
                ShowErrorPopup("NOT_IN_GUILD");

                // 길드에 가입되어 있지 않습니다.
                Debug.Log("길드에 가입되어 있지 않습니다.");
            }
        }

        [Handler]
        void OnHandler(GuildMessage.SupportCard msg)
        {
            if (guildModule.IsInGuild && ChatLastIndex.HasValue)
            {
                // Passes the chat cursor, the chat index of the request being supported and the
                // requesting user's id.
                guildChatModule.DonateCard(ChatLastIndex.Value, msg.ChatIndex, msg.UserID,
                    (GuildChatList, rewardList) => {

                        // 지원한 카드 다시 호출
                        guildSceneModule.InitializeDonateList();

                        // The returned chat list may be null, and it is merged only when present.
                        if(GuildChatList != null)
                        {
                            ReadChatData(GuildChatList);
                        }

                        // 토스트 그리고
                        StringBuilder text = new StringBuilder();

                        // The toast text is built in a fixed order: gold, exp, then guild exp,
                        // with ", " between parts. Example: gold 100 and exp 20 give "+100
                        // <label>, +20 <label>", with each label taken from the localization
                        // repository.
                        if(rewardList != null)
                        {
                            // 골드
                            var goldReward = rewardList.Find(data => data.ProductType == "Gold");
                            if (goldReward != null)
                            {
                                var str = DB.LocalizationDataRepository.TranslateText("MissionTargetData/Data/Desc/72FF6CFF5B2D");
                                text.AppendFormat("+{0} {1}", goldReward.Count, str);
                            }

                            var expReward = rewardList.Find(data => data.ProductType == "Exp");
                            if (expReward != null)
                            {
                                // A separator is added only when text already holds an earlier
                                // part, so the toast never starts with a comma.
                                if (!string.IsNullOrEmpty(text.ToString()))
                                {
                                    text.Append(", ");
                                }

                                var str = DB.LocalizationDataRepository.TranslateText("Text/_workbench_mirorio_3/Canvas/Text/000111FD");
                                text.AppendFormat("+{0} {1}", expReward.Count, str);
                            }
                        }

                        // 길드 경험치 is exist?
                        if (guildModule.LevelExp.requiredExp != null && guildModule.LevelExp.requiredExp != 0)
                        {
                            if (!string.IsNullOrEmpty(text.ToString()))
                            {
                                text.Append(", ");
                            }

                            // The guild exp part is added only when the guild level's requiredExp
                            // is non-null and non-zero. Its amount comes from
                            // GuildDonationRewardDic for the donated card's rarity, not from
                            // rewardList.
                            var cardRarity = DB.CardDataRepository.GetCardData(msg.CardName).rarity;
                            var exp = DB.GuildDataRepository.GuildDonationRewardDic[cardRarity].GuildExp;
                            var str = DB.LocalizationDataRepository.TranslateText("Text/_workbench_mirorio_3/Canvas/Text/B5F9D14A");
                            text.AppendFormat("+{0} {1}", exp, str);
                        }

                        // No toast is shown when none of the three parts applied.
                        if (!string.IsNullOrEmpty(text.ToString()))
                        {
                            var toastMessage = new MessagePopupModule.ShowToastMessagePopup();
                            toastMessage.Message = text.ToString();
                            toastMessage.Dispatch();
                        }
                    },
                    (failReason) => {
                        ShowErrorPopup(failReason);

                        // 카드 지원 실패
                        Debug.Log($"카드 지원 실패, reason : {failReason}");
                    });
            }
            else
            {
                ShowErrorPopup("NOT_IN_GUILD");

                // 길드에 가입되어 있지 않습니다.
                Debug.Log("길드에 가입되어 있지 않습니다.");
            }
        }

        [Handler]
        bool OnHandler(GuildMessage.CardRequestable msg)
        {
            var guildLevelData = DB.GuildDataRepository.GuildLevelDataDic[guildSceneModule.MyGuildData.GuildLevel];
            var cardRequestList = guildLevelData.CardRequestList;

            // A rarity with no CardRequestList entry at the current guild level cannot be
            // requested at all.
            var cardRequestData = cardRequestList.Find((data) => { return data.CardRarity == msg.CardRarity; });
            if (cardRequestData == null)
            {
                return false;
            }

            return CardRequestable(cardRequestData.CardRarity, guildLevelData.RareRequestableDays);
        }

        #endregion Handler

        #region Function
        /// <summary>
        /// Rarities below Rare can always be requested. Rare and above return false if the stored
        /// rareRequestDate equals today, and otherwise true only when today's weekday is in
        /// requestableDays. Example: no rare request today and today's DayOfWeek listed gives true;
        /// a rare request already made today gives false whatever the day.
        /// </summary>
        bool CardRequestable(CardRarity cardRarity, DayOfWeeks requestableDays)
        {
            if (cardRarity >= CardRarity.Rare)
            {
                // Today is computed with the BorderCardRequest border and the account's
                // timezoneOffset, so the day boundary follows the user's offset rather than plain
                // UTC.
                var now = EpochDate<EpochDateBorder.BorderCardRequest>.FromTimestamp(Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC), serverData.User.Account.TryRead().timezoneOffset);

                if(serverData.User.CardRequestDate.TryRead() != null)
                {
                    var prevRequestDate = serverData.User.CardRequestDate.TryRead().rareRequestDate;
                    if (prevRequestDate != null && prevRequestDate == now)
                    {
                        return false;   // 오늘 이미 했다.
                    }
                }

                if (requestableDays.Contains(now.DayOfWeek))
                {
                    return true;
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Merges a batch into the cache, skipping indices already present. It dispatches
        /// ReceiveChatData for new entries when NotifyReceiveMsg is true, widens the index cursors,
        /// re-sorts, and returns copies of the whole list.
        /// </summary>
        List<IChatData> ReadChatData(List<GuildChatItem> GuildChatList, bool NotifyReceiveMsg = true)
        {
            foreach (var ChatData in GuildChatList)
            {
                // Already-cached items are skipped before the cursor updates, which is harmless
                // because their indices were counted when they were first added.
                if (ChatDataList.Exists(x => x.ChatIndex == ChatData.Index))
                {
                    continue;
                }

                var newChatData = CreateChatData(ChatData);
                
                if (newChatData != null)
                {
                    ChatDataList.Add(newChatData);
                    if (NotifyReceiveMsg)
                    {
                        var msg = new GuildMessage.ReceiveChatData();
                        msg.ChatData = newChatData;
                        msg.Dispatch();
                    }
                }

                // The first processed item seeds both cursors, and later items only widen the
                // range. Example: from an empty state, items 10, 11 and 12 give before 10 and last
                // 12, and a later older page of 5 to 9 moves before to 5.
                if (ChatBeforeIndex == null)
                {
                    ChatBeforeIndex = ChatData.Index;
                }

                if(ChatLastIndex == null)
                {
                    ChatLastIndex = ChatData.Index;
                }

                if (ChatBeforeIndex > ChatData.Index)
                {
                    ChatBeforeIndex = ChatData.Index;
                }
                if(ChatLastIndex < ChatData.Index)
                {
                    ChatLastIndex = ChatData.Index;
                }
            }

            // 재정렬
            if (GuildChatList.Count > 0)
            {
                // Ascending by ChatIndex, so older pages merged at the end still end up in order.
                // Indices are unique in the list, so the unstable List.Sort cannot reorder equal
                // keys.
                ChatDataList.Sort((IChatData x, IChatData y) =>
                {
                    if (x.ChatIndex > y.ChatIndex)
                    {
                        return 1;
                    }
                    else if (x.ChatIndex < y.ChatIndex)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                });
            }

            // Callers receive new objects built by the copy constructors, not the cached
            // instances.
            return GetCopiedChatDataList();
        }

        /// <summary>
        /// Maps RawItem.Type to a display object. It returns null for a null item or RawItem, a
        /// missing guildSceneModule, an unknown type, or an invalid or expired card request, and
        /// ReadChatData then leaves that item uncached.
        /// </summary>
        IChatData CreateChatData(GuildChatItem ChatData)
        {
            if (ChatData == null || ChatData.RawItem == null)
            {
                return null;
            }
            if(guildSceneModule == null)
            {
                return null;
            }

            switch (ChatData.RawItem.Type)
            {
                case "system":
                    var chatNotice = ChatData as ChatItemSystem;
                    return new ChatData_Notice()
                    {
                        ChatType = ChatType.Notice,
                        NoticeType = chatNotice.SubType,
                        ChatIndex = chatNotice.Index,
                    };

                case "notification":
                    var notification = ChatData as ChatItemNotification;
                    switch (notification.SubType)
                    {
                        case "Join":
                        case "Quit": // CHAT_PARAM = FromUserName
                            return new ChatData_Notice()
                            {
                                ChatType = ChatType.Notice,
                                NoticeType = notification.SubType,
                                Params = new object[]{ notification.FromUserName },
                                ChatIndex = notification.Index,
                            };

                        default: // CHAT_PARAM = TargetUserName
                            return new ChatData_Notice()
                            {
                                ChatType = ChatType.Notice,
                                NoticeType = notification.SubType,
                                Params = new object[] { notification.TargetUserName },
                                ChatIndex = notification.Index,
                            };
                    }

                case "message":
                    var chatNormalMsg = ChatData as ChatItemMessage;
                    var chatData = new ChatData_Chat();
                    // Messages sent by the current user get Chat_Me so the UI can show them
                    // differently from Chat.
                    chatData.ChatType = (chatNormalMsg.UserId == serverData.UserId) ? ChatType.Chat_Me : ChatType.Chat;
                    var memberData = guildSceneModule.MyGuildData.MemberList.Find((data) => { return data.UserID == chatNormalMsg.UserId; });
                    if (memberData != null)
                    {
                        // PlayerMale01 is the fallback icon when the sender is not in the member
                        // list or has an empty image name.
                        chatData.CharacterIconName = string.IsNullOrEmpty(memberData.CharacterImg) ? "PlayerMale01" : memberData.CharacterImg;
                    }
                    else
                    {
                        chatData.CharacterIconName = "PlayerMale01";
                    }
                    chatData.CharacterName = chatNormalMsg.UserName;
                    chatData.ChatText = chatNormalMsg.Message;
                    chatData.dateTime = chatNormalMsg.Time;
                    chatData.ChatIndex = chatNormalMsg.Index;
                    return chatData;

                case "card_request":
                    var requestData = new ChatData_RequestCard();
                    var chatCardRequest = ChatData as ChatItemCardRequest;
                    // Remaining lifetime of the request. A zero or negative time, or an invalid
                    // request, yields null so it is not shown.
                    var timeSpan = chatCardRequest.Expire.ToDateTime(Timezone.UTC) - DateTime.UtcNow;
                    if (chatCardRequest.Valid && timeSpan.Ticks > 0)
                    {
                        requestData.ChatType = ChatType.Request_Card;
                        requestData.ChatIndex = chatCardRequest.Index;
                        requestData.UserId = chatCardRequest.UserId;
                        requestData.UserName = chatCardRequest.UserName;
                        requestData.CardName = chatCardRequest.CardName.RawValue;
                        requestData.Count = chatCardRequest.Count;
                        requestData.MaxCount = chatCardRequest.MaxCount;
                        requestData.Expire = chatCardRequest.Expire;
                        requestData.CardRow = cardModule.GetCard(chatCardRequest.CardName.RawValue);
                        requestData.IsMyReqeust = (serverData.UserId == chatCardRequest.UserId);
                        // The Dominateable calculation below repeats the rule in the
                        // UpdateCardRequestChat handler, so a change to either must be made in
                        // both.
                        var guildLevelData = DB.GuildDataRepository.GuildLevelDataDic[guildSceneModule.MyGuildData.GuildLevel];
                        var donatedCardData = serverData.User.GuildDailyStorage.TryRead();

                        int maxDonate = guildLevelData.DailyDonateLimit;
                        int donatedCount = 0;
                        if (donatedCardData != null && donatedCardData.date == EpochDate<EpochDateBorder.BorderGuild>.FromTimestamp(Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC)))
                        {
                            donatedCount = donatedCardData.cardDonationCount;
                        }

                        var cardData = DB.CardDataRepository.GetCardData(requestData.CardName);
                        int cardRarityMaxDonate = guildLevelData.CardDonateList.Find((data) => { return data.CardRarity == cardData.rarity; }).Count;
                        int cardRarityDonatedCount = 0;

                        var key = $"{guildModule.CurrentGuildAccount}_{requestData.ChatIndex}";
                        if (guildSceneModule.CardDonateDic != null && guildSceneModule.CardDonateDic.ContainsKey(key))
                        {
                            cardRarityDonatedCount = guildSceneModule.CardDonateDic[key].count;
                        }

                        requestData.Dominateable = (donatedCount < maxDonate) && (cardRarityDonatedCount < cardRarityMaxDonate);
                        return requestData;
                    }
                    else
                    {
                        return null;
                    }

                case "level_up":
                    var levelupData = ChatData as ChatItemLevelUp;
                    // Level-up items become notices with the fixed NoticeType LevelUp and the new
                    // level as the only parameter.
                    return new ChatData_Notice()
                    {
                        ChatType = ChatType.Notice,
                        NoticeType = "LevelUp",
                        Params = new object[]{ levelupData.LevelAfter },
                        ChatIndex = levelupData.Index,
                    };
            }
            return null;
        }

        /// <summary>
        /// Copies each entry by its ChatType. An entry whose type matches none of the listed cases
        /// is left out of the result.
        /// </summary>
        List<IChatData> GetCopiedChatDataList()
        {
            List<IChatData> newChatDataList = new List<IChatData>();
            foreach (var chatData in ChatDataList)
            {
                switch (chatData.ChatType)
                {
                    case ChatType.Chat:
                    case ChatType.Chat_Me:
                        newChatDataList.Add(new ChatData_Chat(chatData as ChatData_Chat));
                        break;
                    case ChatType.Notice:
                        newChatDataList.Add(new ChatData_Notice(chatData as ChatData_Notice));
                        break;
                    case ChatType.Request_Card:
                        newChatDataList.Add(new ChatData_RequestCard(chatData as ChatData_RequestCard));
                        break;
                }
            }
            return newChatDataList;
        }

        /// <summary>
        /// Keeps only cards that still need copies to reach max level, whose rarity appears in
        /// CardRequestList, and that CardRequestable allows today. It then sorts, applies the popup
        /// filter, and splits the result into rows of four.
        /// </summary>
        List<RequestCardScrollData> GetRequestCardScrollDataList(SortType sortType, FilterData filterData)
        {
            GuildLevelData guildLevelData = DB.GuildDataRepository.GuildLevelDataDic[guildSceneModule.MyGuildData.GuildLevel];
            var requestList = guildLevelData.CardRequestList;
            var cardRowList = new List<CardRow>(cardModule.GetAllCards());
            cardRowList = cardRowList.FindAll((cardRow) => {
                var row = DB.CardDataRepository.GetCardData(cardRow.cardName.RawValue);
                // Copies still needed is the count required to max level minus extra. Example: 30
                // required with 30 extra gives 0 and the card is excluded, while 30 with 25 extra
                // gives 5 and it is kept.
                var maxLvRequiredCardCount = DB.CardLevelUpRepository.GetRequiredCardToMaxLv(row.rarity, cardRow.level) - cardRow.extra;
                if (maxLvRequiredCardCount <= 0)
                {
                    return false;
                }

                var requestData = requestList.Find((data) => { return data.CardRarity == row.rarity; });
                if (requestData == null)
                {
                    return false;
                }
                return CardRequestable(requestData.CardRarity, guildLevelData.RareRequestableDays);
            });
            CardListHelper.SortCardList(cardRowList, sortType, (cardRow) => { return DB.CardDataRepository.GetCardData(cardRow.cardName.RawValue); }, true);
            CardListHelper.FilterCardList(ref cardRowList, filterData, (CardRow cardRow) => DB.CardDataRepository.GetCardData(cardRow.cardName.RawValue));
            var cardRowQueue = new Queue<CardRow>(cardRowList);
            var scrollDataList = new List<RequestCardScrollData>();
            var scrollData = new RequestCardScrollData()
            {
                CardRowList = new List<CardRow>(),
            };

            // When a row is full it is stored and a new one started without dequeuing, so the next
            // pass adds the pending card. Example: 9 cards give rows of 4, 4 and 1.
            while (cardRowQueue.Count > 0)
            {
                if (scrollData.CardRowList.Count < 4)
                {
                    scrollData.CardRowList.Add(cardRowQueue.Dequeue());
                }
                else
                {
                    scrollDataList.Add(scrollData);
                    scrollData = new RequestCardScrollData()
                    {
                        CardRowList = new List<CardRow>()
                    };
                }
            }
            // The last partial row is added here, and no cards give an empty list.
            if (scrollData.CardRowList.Count > 0)
            {
                scrollDataList.Add(scrollData);
            }

            return scrollDataList;
        }

        void ShowErrorPopup(string failReason)
        {
            var msg = new ClientMV.UI.Modal.ModalModule.ShowErrorPopupMessage();
            // The modal gets the localization prefix and the raw fail reason, which it uses to
            // look up the error text.
            msg.LocalizePath = "Text/Guild/Popup/Error/";
            msg.FailReason = failReason;
            msg.Dispatch();
        }

        #endregion Function
    }
}
