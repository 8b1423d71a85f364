// Stands in for the game server: what it keeps of the user (account, level, money, cards, decks), in the user
// document the client replicates. Fields in the order 002's rows read them (AccountRow, LevelAndExpRow, MoneyRow,
// CardRow, DeckRow, SeenCardRow, MailRow, ReceiptRow, CardBoxRow), table type ids as 002's DatabaseMetadata gives them.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class UserState
    {
        public const int AccountTypeId = 2100000001;
        public const int LevelAndExpTypeId = 2100000004;
        public const int MoneyTypeId = 2100000007;
        public const int CardTypeId = 2100000107;
        public const int DeckTypeId = 2100000113;
        public const int SeenCardTypeId = 2100000152;
        public const int MailTypeId = 2100000117;
        public const int ReceiptTypeId = 2100000160;
        public const int CardBoxTypeId = 2100000175;
        public const int ShopItemTypeId = 2100000149;
        public const int DeckStructureTypeId = 2100000114;

        public readonly ServerDocument Document;
        private readonly Dictionary<string, Dictionary<string, int>> cardBoxContents = new Dictionary<string, Dictionary<string, int>>();
        private readonly Dictionary<string, KeyValuePair<string, int>> shopItemPrices = new Dictionary<string, KeyValuePair<string, int>>();

        public UserState(long userId, string userName, int level)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Document = new ServerDocument(userId);
            Document.Add(AccountTypeId, "", userId, "account" + userId, userName, null, false, null, level, "", now, "", null, null, 1, null, null);
            Document.Add(LevelAndExpTypeId, "", level, 0, null);
            Document.Add(DeckStructureTypeId, "", "[]", 0L);
        }

        public void SetMoney(string moneyType, int free, int cash)
        {
            ServerDocument.Row row = Document.Find(MoneyTypeId, moneyType);
            if (row == null)
            {
                Document.Add(MoneyTypeId, moneyType, free, cash);
            }
            else
            {
                Document.Update(row, free, cash);
            }
        }

        public void AddCard(string cardName, int level)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Document.Add(CardTypeId, cardName, level, 0, now, now);
        }

        // Card.LevelUp: the card must be the user's and, where its cost is set (SetCardLevelUpCost), have the extra copies
        // and gold, which are taken; its level goes up by one and the user gets the new level as exp (the stand-in's own
        // rule). Returns the exp given.
        public int LevelUpCard(string cardName)
        {
            ServerDocument.Row card = Document.Find(CardTypeId, cardName);
            if (card == null)
            {
                throw new GameLogicException("NOT_OWNED_CARD " + cardName);
            }
            int[] cost;
            int extra = (int)card.Fields[1];
            if (levelUpCosts.TryGetValue(cardName + ":" + card.Fields[0], out cost))
            {
                ServerDocument.Row gold = Document.Find(MoneyTypeId, "Gold");
                string[] pay = null;
                ServerDocument.Row particle = extra < cost[0] && levelUpParticles.TryGetValue(cardName, out pay) ? Document.Find(MoneyTypeId, pay[0]) : null;
                int particles = particle == null ? 0 : (cost[0] - extra) * int.Parse(pay[1]);
                if ((extra < cost[0] && (particle == null || (int)particle.Fields[0] < particles)) || gold == null || (int)gold.Fields[0] < cost[1])
                {
                    throw new GameLogicException("NOT_ENOUGH_CARD_OR_GOLD " + cardName);
                }
                if (particle != null)
                {
                    SetMoney(particle.Key, (int)particle.Fields[0] - particles, (int)particle.Fields[1]);
                    extra = cost[0];
                }
                extra -= cost[0];
                SetMoney("Gold", (int)gold.Fields[0] - cost[1], (int)gold.Fields[1]);
            }
            int level = (int)card.Fields[0] + 1;
            Document.Update(card, level, extra, card.Fields[2], DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            ServerDocument.Row levelAndExp = Document.Find(LevelAndExpTypeId, "");
            Document.Update(levelAndExp, levelAndExp.Fields[0], (int)levelAndExp.Fields[1] + level, levelAndExp.Fields[2]);
            return level;
        }

        private readonly Dictionary<string, int[]> levelUpCosts = new Dictionary<string, int[]>();

        // What leveling the card up from level costs, as the game's level-up table gives it: extra copies and gold
        // (free gold), taken by Card.LevelUp; copies short are paid in particles where SetCardLevelUpParticles names them, else refused.
        public void SetCardLevelUpCost(string cardName, int level, int extraCount, int gold)
        {
            levelUpCosts[cardName + ":" + level] = new[] { extraCount, gold };
        }

        // Card.AddSeen: cards the user has seen; those already seen or owned are skipped.
        public void AddSeenCards(List<string> cardNames)
        {
            foreach (string card in cardNames)
            {
                if (Document.Find(CardTypeId, card) == null && Document.Find(SeenCardTypeId, card) == null)
                {
                    Document.Add(SeenCardTypeId, card);
                }
            }
        }

        // A mail with a parcel still to deliver (parcelInput; the client lists mails whose parcelOutput is empty),
        // rows as the parcel keeps them: ["card", name, count] or ["money", moneyType, amount].
        // MailRow's fields in wire order: templateMsg, customMsg, parcelOutput, creationTime, parcelInput, customMsgTitle, expireTime.
        public void AddMail(string title, string message, List<string[]> parcel)
        {
            string parcelInput = parcel == null ? null : ParcelJson(parcel);
            Document.Add(MailTypeId, null, null, message, null, DateTimeOffset.UtcNow.ToUnixTimeSeconds(), parcelInput, title, null);
        }

        // Mail.DeliverParcel: the mail's parcel goes to the user (cards, money and the kinds of MailParcelKinds) and the mail keeps it as its
        // parcelOutput (what 002's mail box shows as received, before it removes the mail by Mail.Remove).
        public void DeliverMail(long rowId)
        {
            ServerDocument.Row mail = Row(MailTypeId, rowId);
            if (mail.Fields[2] != null)
            {
                throw new GameLogicException("ALREADY_DELIVERED " + rowId);
            }
            List<string[]> parcel = mail.Fields[4] == null ? new List<string[]>() : JObject.Parse((string)mail.Fields[4])["Data"].ToObject<List<string[]>>();
            foreach (string[] item in parcel)
            {
                if (item[0] != "card" && item[0] != "money" && !MailParcelKinds.Contains(item[0]))
                {
                    throw new GameLogicException("UNSUPPORTED_PARCEL " + item[0]);
                }
            }
            // a random box is opened into its cards (["card", name, "1", box]), which the delivered mail lists in its place
            List<string[]> given = parcel.SelectMany(item => item[0] == "randomBox" ? OpenRandomBox(item[1], item.Length > 2 ? int.Parse(item[2]) : 1) : new List<string[]> { item }).ToList();
            foreach (string[] item in given)
            {
                if (item[0] == "money")
                {
                    GiveMoney(new List<string[]> { item });
                }
                else if (item[0] == "card")
                {
                    GiveCard(item[1], int.Parse(item[2]), DateTimeOffset.UtcNow.ToUnixTimeSeconds());
                }
                else
                {
                    GiveMailParcel(item);
                }
            }
            var delivered = (object[])mail.Fields.Clone();
            delivered[2] = parcel.Any(item => item[0] == "randomBox") ? ParcelJson(given) : mail.Fields[4];
            Document.Update(mail, delivered);
        }

        // Mail.Remove, Receipt.Remove
        public void RemoveRows(int typeId, List<long> rowIds)
        {
            foreach (long rowId in rowIds)
            {
                Document.Delete(Row(typeId, rowId));
            }
        }

        private ServerDocument.Row Row(int typeId, long rowId)
        {
            ServerDocument.Row row = Document.Table(typeId).Find(r => r.RowId == rowId);
            if (row == null)
            {
                throw new GameLogicException("NO_ROW " + rowId);
            }
            return row;
        }

        // A card box: its full contents (card name -> count), kept to fill it again on CardBox.Reset.
        // CardBoxRow's fields: remainCards (JSON object), countPerPick, autoResetRarity.
        public void AddCardBox(string cardBoxKey, Dictionary<string, int> cards, int countPerPick)
        {
            cardBoxContents[cardBoxKey] = new Dictionary<string, int>(cards);
            Document.Add(CardBoxTypeId, cardBoxKey, JsonConvert.SerializeObject(cards), countPerPick, null);
        }

        // CardBox.Reset: the box is full again.
        public void ResetCardBox(string cardBoxKey)
        {
            ServerDocument.Row box = CardBox(cardBoxKey);
            Document.Update(box, JsonConvert.SerializeObject(cardBoxContents[cardBoxKey]), box.Fields[1], box.Fields[2]);
        }

        // CardBox.WriteAutoResetRarity: the rarity (CardRarity's name) whose pick fills the box again.
        public void WriteAutoResetRarity(string cardBoxKey, string rarity)
        {
            ServerDocument.Row box = CardBox(cardBoxKey);
            Document.Update(box, box.Fields[0], box.Fields[1], rarity);
        }

        private ServerDocument.Row CardBox(string cardBoxKey)
        {
            ServerDocument.Row box = Document.Find(CardBoxTypeId, cardBoxKey);
            if (box == null)
            {
                throw new GameLogicException("NO_CARD_BOX " + cardBoxKey);
            }
            return box;
        }

        // Deck.AddDeck: every card must be one the user has.
        public void AddDeck(string deckName, string leaderCard, List<string> cards)
        {
            CheckCards(cards);
            Document.Add(DeckTypeId, null, deckName, leaderCard, JsonConvert.SerializeObject(cards));
            WriteDeckStructure();
        }

        public void ModifyDeck(int deckIndex, string leaderCard, List<string> cards)
        {
            ServerDocument.Row deck = Deck(deckIndex);
            CheckCards(cards);
            Document.Update(deck, deck.Fields[0], leaderCard, JsonConvert.SerializeObject(cards));
        }

        public void RenameDeck(int deckIndex, string newName)
        {
            ServerDocument.Row deck = Deck(deckIndex);
            if (string.IsNullOrEmpty(newName))
            {
                throw new GameLogicException("INVALID_DECK_NAME");
            }
            Document.Update(deck, newName, deck.Fields[1], deck.Fields[2]);
        }

        public void DeleteDeck(int deckIndex)
        {
            Document.Delete(Deck(deckIndex));
            WriteDeckStructure();
        }

        private ServerDocument.Row Deck(int deckIndex)
        {
            List<ServerDocument.Row> decks = Document.Table(DeckTypeId);
            if (deckIndex < 0 || deckIndex >= decks.Count)
            {
                throw new GameLogicException("INVALID_DECK_INDEX");
            }
            return decks[deckIndex];
        }

        private void CheckCards(List<string> cards)
        {
            foreach (string card in cards)
            {
                if (!string.IsNullOrEmpty(card) && Document.Find(CardTypeId, card) == null) // an empty slot comes as null
                {
                    throw new GameLogicException("NOT_OWNED_CARD " + card);
                }
            }
        }

        // A shop item sold for in-game money (moneyType, price), giving its parcel (rows as a mail's parcel keeps them).
        // ShopItemRow's fields: shopName, parcelInput, availableCount, nextAvailableTime.
        public void AddShopItem(string itemName, string shopName, string moneyType, int price, List<string[]> parcel, int availableCount)
        {
            shopItemPrices[itemName] = new KeyValuePair<string, int>(moneyType, price);
            string parcelInput = ParcelJson(parcel);
            Document.Add(ShopItemTypeId, itemName, shopName, parcelInput, availableCount, 0L);
        }

        // Shop.Buy: the item must be left and the user must have its price (free money first, then cash); the price is
        // taken and the item's parcel comes as a SHOP_ITEM_PURCHASED mail, delivered at once and kept as a receipt
        // (what 002's MailModule.PopItemPurchased reads). ReceiptRow's fields: templateMsg, parcelOutput, creationTime, expireTime.
        // An item paid with real money (ShopPriceType "Cash", a ToyProductId) comes only through the store's billing: refused.
        public void BuyShopItem(string itemName)
        {
            ServerDocument.Row item = Document.Find(ShopItemTypeId, itemName);
            if (item == null || (int)item.Fields[2] <= 0)
            {
                throw new GameLogicException("NOT_AVAILABLE_SHOP_ITEM " + itemName);
            }
            KeyValuePair<string, int> price = shopItemPrices[itemName];
            if (price.Key == "Cash")
            {
                throw new GameLogicException("IN_APP_PURCHASE_ONLY " + itemName);
            }
            int exchanged = ChestKeysToExchange(price.Key, price.Value);
            if (Money(price.Key) + exchanged < price.Value)
            {
                throw new GameLogicException("NOT_ENOUGH_MONEY " + price.Key);
            }
            string parcel = OpenCardBoxes((string)item.Fields[1]);
            ExchangeChestKeys(price.Key, exchanged);
            ConsumeMoney(price.Key, price.Value);
            Document.Update(item, item.Fields[0], item.Fields[1], (int)item.Fields[2] - 1, item.Fields[3]);
            DeliverPurchase(itemName, parcel);
        }

        // A bought item's parcel: a SHOP_ITEM_PURCHASED mail, delivered at once, and its receipt.
        private void DeliverPurchase(string itemName, string parcel)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            string templateMsg = new JObject { ["TemplateKey"] = "SHOP_ITEM_PURCHASED", ["TemplateArgs"] = new JObject { ["itemName"] = itemName } }.ToString(Formatting.None);
            DeliverMail(Document.Add(MailTypeId, null, templateMsg, null, null, now, parcel, null, null).RowId);
            Document.Add(ReceiptTypeId, null, templateMsg, parcel, now, now + 30 * 24 * 3600);
        }

        // DeckStructureRow (deckIds: the decks' row ids as a JSON list, in deck index order; defaultDeckId), which
        // 002's DeckModule reads the user's decks through: kept in step with the deck table.
        private void WriteDeckStructure()
        {
            List<long> deckIds = Document.Table(DeckTypeId).ConvertAll(r => r.RowId);
            Document.Update(Document.Find(DeckStructureTypeId, ""), JsonConvert.SerializeObject(deckIds), deckIds.Count > 0 ? deckIds[0] : 0L);
        }

        public const int FriendRequestTypeId = 2100000105;
        public const int FriendTypeId = 2100000106;
        public const int DailyMissionTypeId = 2100000129;

        public readonly World World;
        private readonly Dictionary<string, List<string[]>> dailyMissionRewards = new Dictionary<string, List<string[]>>();

        // A user of the world (found there by name by other users' calls).
        public UserState(long userId, string userName, int level, World world) : this(userId, userName, level)
        {
            World = world;
            world.Users[userName] = this;
        }

        public long UserId
        {
            get { return (long)Document.Find(AccountTypeId, "").Fields[0]; }
        }

        private UserState OtherUser(string userName)
        {
            UserState other;
            if (World == null || !World.Users.TryGetValue(userName, out other) || other == this)
            {
                throw new GameLogicException("NO_USER");
            }
            return other;
        }

        // Friend.InviteFriend: the other user gets the request ("invited", also pushed as an inbox message), this user keeps it as sent ("inviting");
        // FriendRequestRow/FriendRow: key the other user's id, fields status, time. Not to a friend, not twice (errors the
        // reason alone: the client looks up Text/Friend/Popup/Error/<reason> and compares ALREADY_FRIEND).
        public void InviteFriend(string userName)
        {
            UserState other = OtherUser(userName);
            string key = other.UserId.ToString();
            if (Document.Find(FriendTypeId, key) != null)
            {
                throw new GameLogicException("ALREADY_FRIEND");
            }
            if (Document.Find(FriendRequestTypeId, key) != null)
            {
                throw new GameLogicException("ALREADY_INVITED");
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Document.Add(FriendRequestTypeId, key, "inviting", now);
            other.Document.Add(FriendRequestTypeId, UserId.ToString(), "invited", now);
            World.PushInbox(other, 4, new JArray { "invited", (string)Document.Find(AccountTypeId, "").Fields[2] }); // InboxType.FriendRequest: the user is told at once
        }

        // Friend.AcceptFriend: a received request becomes a friend on both sides.
        public void AcceptFriend(string userName)
        {
            UserState other = OtherUser(userName);
            ServerDocument.Row request = Document.Find(FriendRequestTypeId, other.UserId.ToString());
            if (request == null || (string)request.Fields[0] != "invited")
            {
                throw new GameLogicException("NO_FRIEND_REQUEST " + userName);
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Document.Delete(request);
            other.Document.Delete(other.Document.Find(FriendRequestTypeId, UserId.ToString()));
            Document.Add(FriendTypeId, other.UserId.ToString(), "friend", now);
            other.Document.Add(FriendTypeId, UserId.ToString(), "friend", now);
        }

        // AccountRow's guildAccount (field 3) and isInGuild (field 4).
        public void SetGuild(string guildAccount, bool isInGuild)
        {
            ServerDocument.Row account = Document.Find(AccountTypeId, "");
            var fields = (object[])account.Fields.Clone();
            fields[3] = guildAccount;
            fields[4] = isInGuild;
            Document.Update(account, fields);
        }

        // Guild.RequestJoin: the guild keeps the request; the user's account names the guild, not yet in it; its Elders and up are
        // pushed the requests' count.
        public void RequestJoinGuild(string guildAccount, string comment = "")
        {
            World.Guild guild;
            if (World == null || !World.Guilds.TryGetValue(guildAccount, out guild))
            {
                throw new GameLogicException("NO_GUILD " + guildAccount);
            }
            if ((bool)Document.Find(AccountTypeId, "").Fields[4] || guild.Requests.Contains(this))
            {
                throw new GameLogicException("ALREADY_IN_GUILD_OR_REQUESTED");
            }
            guild.Requests.Add(this);
            guild.Comments[this] = comment;
            SetGuild(guildAccount, false);
            foreach (UserState member in guild.Members.FindAll(m => GuildRankOf(guild, m) >= Array.IndexOf(GuildRanks, "Elder")))
            {
                World.PushInbox(member, 6, new JArray { "join_requested", guild.Requests.Count }); // InboxType.Guild: those who may accept are told the requests' count
            }
        }

        // Guild.AcceptJoin: by an Elder or up of the guild; the requesting user becomes a member. Returns the guild (GuildResponse).
        public JObject AcceptJoinGuild(string userName)
        {
            UserState other = OtherUser(userName);
            World.Guild guild = RankedGuild("Elder");
            if (!guild.Requests.Remove(other))
            {
                throw new GameLogicException("NO_SUCH_JOIN_REQUEST");
            }
            guild.Members.Add(other);
            ++guild.MemberVersion;
            other.SetGuild(guild.Account, true);
            World.PushInbox(other, 6, new JArray { "accepted" }); // InboxType.Guild: the user is told at once (GuildAcceptedMessage)
            World.AddChatItem(guild, "notification", new JObject { ["SubType"] = "Join", ["FromUserName"] = userName }, null); // the guild chat shows the join
            return GuildResponse(guild);
        }

        // GuildResponse: info (GuildAccountRow), users (GuildMemberRow: userId, rank), requests (GuildJoinRequestRow), userCount
        private static JObject GuildResponse(World.Guild guild)
        {
            var users = new JArray();
            foreach (UserState member in guild.Members)
            {
                users.Add(new JObject { ["userId"] = member.UserId, ["rank"] = guild.Rank(member) });
            }
            var requests = new JArray();
            foreach (UserState request in guild.Requests)
            {
                requests.Add(new JObject { ["userId"] = request.UserId, ["comment"] = guild.Comments[request] });
            }
            var info = new JObject { ["account"] = guild.Account, ["name"] = guild.Name, ["masterUserId"] = guild.Leader.UserId, ["guildMemberVersion"] = guild.MemberVersion,
                ["emblem"] = guild.Emblem, ["region"] = guild.Region, ["open"] = guild.Open, ["minLevel"] = guild.MinLevel, ["maxLevel"] = guild.MaxLevel, ["notice"] = guild.Notice };
            return new JObject { ["info"] = info, ["levelAndExp"] = new JObject { ["level"] = guild.Level, ["exp"] = guild.Exp }, ["users"] = users, ["requests"] = requests, ["userCount"] = guild.Members.Count };
        }

        // A daily mission of today: DailyMissionRow's key missionName, fields date, progress, limit, rewardedTime,
        // lastProgressAt; its reward as the parcel keeps it (["money", moneyType, amount]), given on DailyMission.Complete.
        public void AddDailyMission(string missionName, int progress, int limit, List<string[]> reward)
        {
            dailyMissionRewards[missionName] = reward;
            Document.Add(DailyMissionTypeId, missionName, (int)(DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400), progress, limit, null, null);
        }

        // DailyMission.Complete: each mission must be reached (progress up to its limit) and not yet rewarded; it is
        // marked rewarded, its money goes to the user and a DAILYMISSION_REWARD receipt tells the client what was given.
        public void CompleteDailyMissions(List<string> missionNames)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (string missionName in missionNames)
            {
                ServerDocument.Row mission = Document.Find(DailyMissionTypeId, missionName);
                if (mission == null || (int)mission.Fields[1] < (int)mission.Fields[2] || mission.Fields[3] != null)
                {
                    throw new GameLogicException("MISSION_NOT_COMPLETABLE " + missionName);
                }
                Document.Update(mission, mission.Fields[0], mission.Fields[1], mission.Fields[2], now, mission.Fields[4]);
                GiveMoney(dailyMissionRewards[missionName]);
                AddRewardReceipt("DAILYMISSION_REWARD", dailyMissionRewards[missionName], now);
            }
        }

        public const int CardReworkTypeId = 2100000118;
        public const int AttendanceRewardTypeId = 2100000132;

        private readonly Dictionary<string, List<string[]>> attendanceRewards = new Dictionary<string, List<string[]>>();
        private readonly Dictionary<string, List<string[]>> grindRewards = new Dictionary<string, List<string[]>>();
        private readonly Dictionary<string, int> grindGold = new Dictionary<string, int>();

        // The attendance day: local time, the day turning at 6 o'clock (002's EpochDateBorder.BorderAttendance), days since 1970.
        public static int AttendanceToday()
        {
            return (int)((DateTime.Now - TimeSpan.FromHours(6)).Date - new DateTime(1970, 1, 1)).TotalDays;
        }

        // An attendance reward of type (AttendanceRewardType: "Weekly", "Monthly"): AttendanceRewardRow's fields sheet, date
        // (the day last received), index (the column last received), completeRewardReceived, expireAt; the reward of the
        // next column as the parcel keeps it (["money", moneyType, amount]).
        public void AddAttendanceReward(string type, string sheet, int date, int index, List<string[]> nextReward)
        {
            attendanceRewards[type] = nextReward;
            Document.Add(AttendanceRewardTypeId, type, sheet, date, index, false, null);
        }

        // Login.ReceiveAttendanceReward: once a day, the next column of the user's sheet; its money goes to the user (the
        // parcel given, which the answer carries).
        public List<string[]> ReceiveAttendanceReward(string type, string sheet, int index)
        {
            ServerDocument.Row row = Document.Find(AttendanceRewardTypeId, type);
            int today = AttendanceToday();
            if (row == null || (string)row.Fields[0] != sheet || (int)row.Fields[1] == today || (int)row.Fields[2] + 1 != index)
            {
                throw new GameLogicException("NOT_RECEIVABLE_ATTENDANCE_REWARD " + type);
            }
            Document.Update(row, sheet, today, index, row.Fields[3], row.Fields[4]);
            GiveMoney(attendanceRewards[type]);
            return attendanceRewards[type];
        }

        // A card changed by the renewal, to be ground: CardReworkRow's fields count (the copies to grind), endTime; what
        // grinding gives: the card rarity's particles (as the parcel keeps them) and the gold of its level-ups.
        public void AddCardRework(string cardName, int count, long endTime, List<string[]> particles, int gold)
        {
            grindRewards[cardName] = particles;
            grindGold[cardName] = gold;
            Document.Add(CardReworkTypeId, cardName, count, endTime);
        }

        // Card.GrindReworked: before its end time, the rework's copies of the card (which the user must still have: the
        // card row's level 1 copy and its extra) are taken, the card row with them; the particles and gold come in and a
        // GRIND_REWARD receipt tells the client the particles given (ReceiptRow as Shop.Buy writes it; the client adds the gold).
        public void GrindReworkedCard(string cardName)
        {
            ServerDocument.Row rework = Document.Find(CardReworkTypeId, cardName);
            ServerDocument.Row card = Document.Find(CardTypeId, cardName);
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (rework == null || (int)rework.Fields[0] <= 0 || (long)rework.Fields[1] < now)
            {
                throw new GameLogicException("NOT_REWORKED_CARD " + cardName);
            }
            int count = (int)rework.Fields[0];
            int owned = card == null ? 0 : 1 + (int)card.Fields[1];
            if (owned < count)
            {
                throw new GameLogicException("NOT_ENOUGH_CARD " + cardName);
            }
            if (owned == count)
            {
                Document.Delete(card);
            }
            else
            {
                Document.Update(card, card.Fields[0], owned - count - 1, card.Fields[2], now);
            }
            Document.Update(rework, 0, rework.Fields[1]);
            GiveMoney(grindRewards[cardName]);
            GiveMoney(new List<string[]> { new[] { "money", "Gold", grindGold[cardName].ToString() } });
            AddRewardReceipt("GRIND_REWARD", grindRewards[cardName], now);
        }

        // A parcel as the game's JSON carries it: {"Data":[[kind, name, count, ...], ...]}.
        public static string ParcelJson(List<string[]> parcel)
        {
            return new JObject { ["Data"] = JArray.FromObject(parcel) }.ToString(Formatting.None);
        }

        private void GiveMoney(List<string[]> parcel)
        {
            foreach (string[] item in parcel)
            {
                ServerDocument.Row money = Document.Find(MoneyTypeId, item[1]);
                SetMoney(item[1], (money == null ? 0 : (int)money.Fields[0]) + int.Parse(item[2]), money == null ? 0 : (int)money.Fields[1]);
            }
        }

        // count copies of a card: a card not owned comes in at level 1, its other copies as extra.
        private void GiveCard(string cardName, int count, long now)
        {
            ServerDocument.Row card = Document.Find(CardTypeId, cardName);
            if (card == null)
            {
                Document.Add(CardTypeId, cardName, 1, count - 1, now, now);
            }
            else
            {
                Document.Update(card, card.Fields[0], (int)card.Fields[1] + count, card.Fields[2], now);
            }
        }

        // A reward receipt (ReceiptRow: templateMsg, parcelOutput, createTime, expireTime) that the client's MailModule pops.
        private void AddRewardReceipt(string templateKey, List<string[]> parcel, long now)
        {
            string parcelOutput = ParcelJson(parcel);
            Document.Add(ReceiptTypeId, null, "{\"TemplateKey\":\"" + templateKey + "\",\"TemplateArgs\":{}}", parcelOutput, now, now + 86400);
        }

        public const int StageTypeId = 2100000104;
        private readonly Dictionary<string, List<string>> stageIds = new Dictionary<string, List<string>>();

        // The stages of a kind (StageRow's key: "story" the campaign's), in order, as the client's data lists them.
        public void AddStages(string stageType, List<string> ids)
        {
            stageIds[stageType] = ids;
        }

        // Stage.Start: the stage must be one of its kind and open: the first, or the one after a finished one (maxFinished).
        // It becomes the kind's StageRow nowPlaying (its start time the play's stageUid); fields nowPlaying, lastPlayed, maxFinished, stageUid, lastUpdateTime, lifetimeMaxFinished.
        public void StartStage(string stageType, string stageId)
        {
            List<string> ids;
            int index = stageIds.TryGetValue(stageType, out ids) ? ids.IndexOf(stageId) : -1;
            ServerDocument.Row stage = Document.Find(StageTypeId, stageType);
            string maxFinished = stage == null ? null : (string)stage.Fields[2];
            if (index < 0 || (index > 0 && (maxFinished == null || ids.IndexOf(maxFinished) < index - 1)))
            {
                throw new GameLogicException("STAGE_NOT_OPEN " + stageType + " " + stageId);
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (stage == null)
            {
                Document.Add(StageTypeId, stageType, stageId, null, null, now, now, null);
            }
            else
            {
                Document.Update(stage, stageId, stage.Fields[1], maxFinished, now, now, stage.Fields[5]);
            }
        }

        private readonly Dictionary<string, KeyValuePair<JObject, string>> infinityStages = new Dictionary<string, KeyValuePair<JObject, string>>();

        // An infinity-mode stage: its opponent (PVPUserInfo: userId, userName, userLevel, deckInfo) and the duel the
        // server's rules set up for it (the game's Duel.Serialize JSON).
        public void AddInfinityStage(string stageId, JObject opponent, string serializedDuel)
        {
            infinityStages[stageId] = new KeyValuePair<JObject, string>(opponent, serializedDuel);
        }

        // Infinity.Start: the stage must be known and deckIndex one of the user's decks; the room (PVPRoomInfo) pairs
        // the user (player A, with that deck: DeckInfo's DeckName, LeaderCard, Cards) with the stage's opponent.
        public JObject StartInfinity(string stageId, int deckIndex)
        {
            KeyValuePair<JObject, string> stage;
            if (!infinityStages.TryGetValue(stageId, out stage))
            {
                throw new GameLogicException("NO_INFINITY_STAGE " + stageId);
            }
            ServerDocument.Row deck = Deck(deckIndex);
            var cards = new JArray();
            foreach (string card in JsonConvert.DeserializeObject<List<string>>((string)deck.Fields[2]).FindAll(c => c != null)) // an empty slot is null
            {
                cards.Add(new JObject { ["CardName"] = card, ["Level"] = (int)Document.Find(CardTypeId, card).Fields[0] });
            }
            var deckInfo = new JObject { ["DeckName"] = (string)deck.Fields[0], ["LeaderCard"] = (string)deck.Fields[1], ["Cards"] = cards };
            ServerDocument.Row account = Document.Find(AccountTypeId, "");
            var me = new JObject { ["userId"] = UserId, ["userName"] = (string)account.Fields[2], ["userLevel"] = (int)Document.Find(LevelAndExpTypeId, "").Fields[0], ["deckInfo"] = deckInfo };
            var room = new JObject { ["duelType"] = "Infinity", ["playerA"] = me, ["playerB"] = stage.Key, ["randomSeed"] = 0, ["endSN"] = 0 };
            return new JObject { ["roomInfo"] = room, ["serializedDuel"] = stage.Value };
        }

        public const int EventStageRecordTypeId = 2100000156;
        public const int PlayingEventStageTypeId = 2100000157;
        private readonly Dictionary<string, string> eventStageTickets = new Dictionary<string, string>();

        // An event-mode stage the server holds: its EventStageRecordRow (fields today, todayProgress, todayLimit, stageUid,
        // totalProgress), today's clears so far and the day's limit (the stage data's MaxClearCount); its entrance ticket's
        // money type (the stage data's EntranceTicket), if it has one.
        public void AddEventStage(string stageId, int todayLimit, int todayProgress, string entranceTicket = null)
        {
            eventStageTickets[stageId] = entranceTicket;
            Document.Add(EventStageRecordTypeId, stageId, AttendanceToday(), todayProgress, todayLimit, null, todayProgress);
        }

        // EventStage.Start: a known stage; without an entrance ticket only while today's clears (the day turning at 06:00
        // as BorderEventStage) are under the limit. It becomes PlayingEventStage's nowPlaying (usingTicket), its start time
        // the record's stageUid. With an entrance ticket one of the stage's tickets is taken (free first), else refused.
        public void StartEventStage(string stageId, bool useEntranceTicket)
        {
            ServerDocument.Row record = Document.Find(EventStageRecordTypeId, stageId);
            if (record == null)
            {
                throw new GameLogicException("NO_EVENT_STAGE " + stageId);
            }
            if (useEntranceTicket)
            {
                string ticket;
                if (!eventStageTickets.TryGetValue(stageId, out ticket) || ticket == null || Money(ticket) == 0)
                {
                    throw new GameLogicException("NOT_ENOUGH_MONEY");
                }
                ConsumeMoney(ticket, 1);
            }
            int today = AttendanceToday();
            int todayProgress = (int)record.Fields[0] == today ? (int)record.Fields[1] : 0;
            if (!useEntranceTicket && todayProgress >= (int)record.Fields[2])
            {
                throw new GameLogicException("CLEAR_COUNT_EXCEEDED " + stageId);
            }
            Document.Update(record, today, todayProgress, record.Fields[2], DateTimeOffset.UtcNow.ToUnixTimeSeconds(), record.Fields[4]);
            ServerDocument.Row playing = Document.Find(PlayingEventStageTypeId, "");
            if (playing == null)
            {
                Document.Add(PlayingEventStageTypeId, "", stageId, useEntranceTicket);
            }
            else
            {
                Document.Update(playing, stageId, useEntranceTicket);
            }
        }

        private readonly Random cardBoxRandom = new Random();

        // A parcel's ["cardBox", cardBoxKey, count] rows opened: each pick takes the box's countPerPick cards out of its
        // remainCards, at random by the copies left, and they become ["card", name, "1"] rows; a box without enough left is refused.
        private string OpenCardBoxes(string parcelInput)
        {
            var parcel = new List<string[]>();
            foreach (string[] row in JObject.Parse(parcelInput)["Data"].ToObject<List<string[]>>())
            {
                if (row[0] == "randomBox")
                {
                    parcel.AddRange(OpenRandomBox(row[1], int.Parse(row[2])));
                    continue;
                }
                if (row[0] != "cardBox")
                {
                    parcel.Add(row);
                    continue;
                }
                ServerDocument.Row box = CardBox(row[1]);
                var remain = JsonConvert.DeserializeObject<Dictionary<string, int>>((string)box.Fields[0]);
                int picks = int.Parse(row[2]) * (int)box.Fields[1];
                if (remain.Values.Sum() < picks)
                {
                    throw new GameLogicException("CARD_BOX_EMPTY " + row[1]);
                }
                for (int i = 0; i < picks; i++)
                {
                    int at = cardBoxRandom.Next(remain.Values.Sum());
                    string card = remain.Keys.First(name => (at -= remain[name]) < 0);
                    remain[card]--;
                    parcel.Add(new[] { "card", card, "1" });
                }
                Document.Update(box, JsonConvert.SerializeObject(remain), box.Fields[1], box.Fields[2]);
            }
            return ParcelJson(parcel);
        }

        public const int CardRequestTypeId = 2100000123;
        private const int ChatPageSize = 30;
        private const int CardRequestHours = 6; // the client's GuildCardRequestResetTime when no server constant gives it

        // The guild the user is a member of: guild chat calls of anyone else are refused.
        private World.Guild MemberGuild()
        {
            foreach (World.Guild guild in World == null ? new List<World.Guild>() : new List<World.Guild>(World.Guilds.Values))
            {
                if (guild.Members.Contains(this))
                {
                    return guild;
                }
            }
            throw new GameLogicException("NOT_IN_GUILD");
        }

        // GuildChat.ReadRecentChatItems (the items after afterIndex; null: all) and ReadChatItems (the items before
        // beforeIndex): the latest ChatPageSize of them, in order.
        public JArray ReadChatItems(long? afterIndex, long? beforeIndex)
        {
            List<JObject> items = World.Chat(MemberGuild()).FindAll(i => (afterIndex == null || i.Value<long>("Index") > afterIndex) && (beforeIndex == null || i.Value<long>("Index") < beforeIndex));
            return new JArray(items.Skip(Math.Max(0, items.Count - ChatPageSize)).Select(i => i.DeepClone()));
        }

        // GuildChat.ReadChatItem
        public JObject ReadChatItem(long chatIndex)
        {
            JObject item = World.Chat(MemberGuild()).Find(i => i.Value<long>("Index") == chatIndex);
            if (item == null)
            {
                throw new GameLogicException("NO_CHAT_ITEM " + chatIndex);
            }
            return (JObject)item.DeepClone();
        }

        // GuildChat.SendChatMessage: a "message" item (UserId, UserName, Message, Time); answers the items after lastIndex.
        public JArray SendChatMessage(long lastIndex, string message)
        {
            var item = new JObject { ["UserId"] = UserId, ["UserName"] = (string)Document.Find(AccountTypeId, "").Fields[2], ["Message"] = message, ["Time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
            World.AddChatItem(MemberGuild(), "message", item, this);
            return ReadChatItems(lastIndex, null);
        }

        // GuildChat.RequestCard: a card the user owns and that may be requested, once per CardRequestHours: the user's
        // CardRequestRow (cardName, count, max, expire, history: the donors' user ids as a JSON list) and a "card_request"
        // item (Valid, UserId, UserName, CardName, Count, MaxCount, Expire); answers the items after lastIndex.
        public JArray RequestCard(long lastIndex, string cardName)
        {
            World.Guild guild = MemberGuild();
            int size;
            if (Document.Find(CardTypeId, cardName) == null || !World.CardRequestSizes.TryGetValue(cardName, out size))
            {
                throw new GameLogicException("NOT_REQUESTABLE_CARD " + cardName);
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            long expire = now + CardRequestHours * 3600;
            ServerDocument.Row request = Document.Find(CardRequestTypeId, "");
            if (request != null && (long)request.Fields[3] > now)
            {
                throw new GameLogicException("CARD_REQUEST_NOT_EXPIRED");
            }
            if (request == null)
            {
                Document.Add(CardRequestTypeId, "", cardName, 0, size, expire, "[]");
            }
            else
            {
                Document.Update(request, cardName, 0, size, expire, "[]");
            }
            var item = new JObject { ["Valid"] = true, ["UserId"] = UserId, ["UserName"] = (string)Document.Find(AccountTypeId, "").Fields[2], ["CardName"] = cardName, ["Count"] = 0, ["MaxCount"] = size, ["Expire"] = expire };
            World.AddChatItem(guild, "card_request", item, this);
            return ReadChatItems(lastIndex, null);
        }

        // GuildChat.DonateCard: to another member's open request (its chat item), one spare copy (extra) of the card goes
        // from the donor to the requester; the request counts it (no longer Valid when full) and the members are told of
        // the changed item. Answers the items after lastIndex (no reward parcel: the stand-in gives none).
        public JArray DonateCard(long lastIndex, long chatIndex, long targetUserId)
        {
            World.Guild guild = MemberGuild();
            JObject item = World.Chat(guild).Find(i => i.Value<long>("Index") == chatIndex);
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (item == null || item.Value<string>("Type") != "card_request" || !item.Value<bool>("Valid") || item.Value<long>("UserId") != targetUserId || targetUserId == UserId || item.Value<long>("Expire") <= now)
            {
                throw new GameLogicException("INVALID_CARD_REQUEST " + chatIndex);
            }
            string cardName = item.Value<string>("CardName");
            ServerDocument.Row card = Document.Find(CardTypeId, cardName);
            if (card == null || (int)card.Fields[1] <= 0)
            {
                throw new GameLogicException("NOT_ENOUGH_CARD " + cardName);
            }
            Document.Update(card, card.Fields[0], (int)card.Fields[1] - 1, card.Fields[2], now);
            UserState requester = guild.Members.Find(m => m.UserId == targetUserId);
            requester.GiveCard(cardName, 1, now);
            int count = item.Value<int>("Count") + 1;
            item["Count"] = count;
            item["Valid"] = count < item.Value<int>("MaxCount");
            ServerDocument.Row request = requester.Document.Find(CardRequestTypeId, "");
            var history = JArray.Parse((string)request.Fields[4]);
            history.Add(UserId);
            requester.Document.Update(request, request.Fields[0], count, request.Fields[2], request.Fields[3], history.ToString(Formatting.None));
            // the requester's CARD_DONATED receipt (GuildModule lists the donors from them; nothing to deliver)
            string donated = new JObject { ["TemplateKey"] = "CARD_DONATED", ["TemplateArgs"] = new JObject { ["donorUserId"] = UserId,
                ["donorUserName"] = (string)Document.Find(AccountTypeId, "").Fields[2], ["cardName"] = cardName, ["count"] = 1 } }.ToString(Formatting.None);
            requester.Document.Add(ReceiptTypeId, null, donated, ParcelJson(new List<string[]>()), now, now + 30 * 24 * 3600);
            World.NotifyChat(guild, chatIndex, true, this);
            return ReadChatItems(lastIndex, null);
        }

        // GuildChat.SyncCard: members only; donations are in the requester's document already and go in the answer's patch.
        public void SyncCard()
        {
            MemberGuild();
        }

        public const int QuestTypeId = 2100000155;
        public const int ProgressRewardTypeId = 2100000147;
        private readonly Dictionary<string, List<string[]>> questRewards = new Dictionary<string, List<string[]>>();
        private readonly Dictionary<string, List<string>> eventQuestGroups = new Dictionary<string, List<string>>();

        // An event quest of a group (the client's EventQuestData Group, the event news' LinkTarget): its objective's QuestRow
        // (key "Mission.<quest>.0"; fields progress, limit, rewarded, lastProgressAt) and its reward as the parcel keeps it
        // (["money", moneyType, amount]); the group's own reward is set with AddEventQuestGroup.
        public void AddEventQuest(string group, string questName, int progress, int limit, List<string[]> reward)
        {
            questRewards["Quest." + questName] = reward;
            if (!eventQuestGroups.ContainsKey(group))
            {
                eventQuestGroups[group] = new List<string>();
            }
            eventQuestGroups[group].Add(questName);
            Document.Add(QuestTypeId, "Mission." + questName + ".0", progress, limit, false, null);
        }

        public void AddEventQuestGroup(string group, List<string[]> reward)
        {
            questRewards["QuestGroup." + group] = reward;
        }

        // Quest.CompleteQuest: a known quest whose objectives are all reached (progress up to limit); its "Quest.<quest>.0"
        // row is marked rewarded and the reward given (RewardQuest).
        public void CompleteQuest(string questName)
        {
            if (!questRewards.ContainsKey("Quest." + questName))
            {
                throw new GameLogicException("INVALID_QUEST");
            }
            foreach (ServerDocument.Row objective in Document.Table(QuestTypeId).FindAll(r => r.Key.StartsWith("Mission." + questName + ".")))
            {
                if ((int)objective.Fields[0] < (int)objective.Fields[1])
                {
                    throw new GameLogicException("QUEST_NOT_COMPLETED " + questName);
                }
            }
            RewardQuest("Quest." + questName);
        }

        // Quest.CompleteQuestEvent: a known group all of whose quests are rewarded; its "QuestGroup.<group>.0" row likewise.
        public void CompleteQuestEvent(string group)
        {
            List<string> quests;
            if (!eventQuestGroups.TryGetValue(group, out quests) || !questRewards.ContainsKey("QuestGroup." + group))
            {
                throw new GameLogicException("INVALID_QUEST_EVENT");
            }
            foreach (string quest in quests)
            {
                ServerDocument.Row row = Document.Find(QuestTypeId, "Quest." + quest + ".0");
                if (row == null || !(bool)row.Fields[2])
                {
                    throw new GameLogicException("QUEST_NOT_COMPLETED " + quest);
                }
            }
            RewardQuest("QuestGroup." + group);
        }

        // Once only: the row (progress = limit = 1) marked rewarded, the money and cards given and an EVENT_QUEST_REWARD receipt written.
        private void RewardQuest(string key)
        {
            ServerDocument.Row row = Document.Find(QuestTypeId, key + ".0");
            if (row != null && (bool)row.Fields[2])
            {
                throw new GameLogicException("ALREADY_REWARDED " + key);
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (row == null)
            {
                Document.Add(QuestTypeId, key + ".0", 1, 1, true, now);
            }
            else
            {
                Document.Update(row, row.Fields[0], row.Fields[1], true, now);
            }
            GiveMoney(questRewards[key].FindAll(item => item[0] != "card"));
            foreach (string[] card in questRewards[key].FindAll(item => item[0] == "card"))
            {
                GiveCard(card[1], int.Parse(card[2]), now);
            }
            AddRewardReceipt("EVENT_QUEST_REWARD", questRewards[key], now);
        }

        private readonly Dictionary<string, List<string>> collectionCards = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, int[]> collectionSteps = new Dictionary<string, int[]>();
        private readonly Dictionary<string, List<string[]>[]> collectionRewards = new Dictionary<string, List<string[]>[]>();

        // A collection (the client's CollectionData: its cards; RepeatRewardCount and MaxCount as period and max) and its
        // ProgressRewardRow (key the collection's name; fields progress, lastReward). A star collection has no cards: its
        // progress (the chapter's stars) is the one given here. Rewards as the parcel keeps them: each period's, and max's.
        public void AddCollection(string name, List<string> cardNames, int progress, int period, int max, List<string[]> periodicReward, List<string[]> maxReward)
        {
            collectionCards[name] = cardNames;
            collectionSteps[name] = new[] { period, max };
            collectionRewards[name] = new[] { periodicReward, maxReward };
            Document.Add(ProgressRewardTypeId, name, progress, 0);
        }

        // Collection.ReceiveCardReward / ReceiveStarReward: the next step after lastReward (every period, then max, as the
        // client's CardCollectionsModule.CalcNextReward) must be reached by the progress (a card collection's: the cards of
        // it the user owns); it becomes lastReward, its money is given with a COLLECTION_REWARD receipt. Past max: refused.
        public void ReceiveCollectionReward(string name)
        {
            ServerDocument.Row row = Document.Find(ProgressRewardTypeId, name);
            if (row == null)
            {
                throw new GameLogicException("INVALID_COLLECTION " + name);
            }
            int[] steps = collectionSteps[name];
            int progress = collectionCards[name].Count == 0 ? (int)row.Fields[0] : collectionCards[name].Count(c => Document.Find(CardTypeId, c) != null);
            int next = Math.Min(((int)row.Fields[1] / steps[0] + 1) * steps[0], steps[1]);
            if ((int)row.Fields[1] >= steps[1] || next > progress)
            {
                throw new GameLogicException("NOT_ACQUIRABLE_COLLECTION_REWARD " + name);
            }
            Document.Update(row, progress, next);
            List<string[]> reward = collectionRewards[name][next == steps[1] ? 1 : 0];
            GiveMoney(reward);
            AddRewardReceipt("COLLECTION_REWARD", reward, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }

        public const int SeasonRecordTypeId = 2100000116;
        private readonly HashSet<string> seasonRewardsReceived = new HashSet<string>();
        private bool inRankingQueue;

        // A ranking record, SeasonRecordRow: key rankingName ("rankingPVP" the running season's, "rankingPVP:<n>" an ended
        // season's), fields score_deprecated, count, win, lose, concede, recentMatchUserIds, lastWin, tier, tierScore,
        // promoteRewardTier, rewarded.
        public void AddSeasonRecord(string rankingName, string tier, int tierScore, int win, int lose)
        {
            Document.Add(SeasonRecordTypeId, rankingName, 0, win + lose, win, lose, 0, "[]", false, tier, tierScore, null, null);
        }

        public ServerDocument.Row SeasonRecord(string rankingName)
        {
            return Document.Find(SeasonRecordTypeId, rankingName);
        }

        // RankingArena.ReadSeasonInfo: the world's season (PVPSeason) and its schedule (ScheduleRow); none while none is set.
        public JObject ReadRankingSeasonInfo()
        {
            if (World == null || World.RankingSeasonKey == null)
            {
                return new JObject { ["lastSeason"] = null, ["schedule"] = null };
            }
            var season = new JObject { ["seasonKey"] = World.RankingSeasonKey, ["phase"] = World.RankingSeasonPhase, ["scheduleId"] = 1, ["startTime"] = World.RankingSeasonStart, ["endTime"] = World.RankingSeasonEnd };
            var schedule = new JObject { ["scheduleId"] = 1, ["startTime"] = World.RankingSeasonStart, ["endTime"] = World.RankingSeasonEnd };
            return new JObject { ["lastSeason"] = season, ["schedule"] = schedule };
        }

        // RankingArena.ReadRanking: the running season's ranking of the world's users (PVPRanker) by their tierScore: the
        // top 100, this user's and the five above and below it, this user's friends; a user cache for each one named.
        // arena: the records' key ("rankingPVP", the blitz arena's "blitzPVP"), here and in the calls below.
        public JObject ReadRanking(string arena = "rankingPVP")
        {
            List<UserState> ranking = RunningRanking(arena);
            return RankingPage(ranking, u => Ranker(ranking, u, arena));
        }

        // A ranking screen's page (RankingArena.ReadRanking, Stage.ReadInfinityRanking): the top 100, this user's entry and
        // the five above and below it, this user's friends, a user cache for each one named; ranker writes a user's entry.
        private JObject RankingPage(List<UserState> ranking, Func<UserState, JObject> ranker)
        {
            int mine = ranking.IndexOf(this);
            var friends = ranking.Where(u => Document.Find(FriendTypeId, u.UserId.ToString()) != null).ToList();
            var nearby = mine < 0 ? new List<UserState>() : ranking.Skip(Math.Max(mine - 5, 0)).Take(11).ToList();
            Func<IEnumerable<UserState>, JArray> rankers = users => new JArray(users.Select(ranker));
            return new JObject
            {
                ["myInfo"] = mine < 0 ? null : ranker(this),
                ["totalCount"] = ranking.Count,
                ["topRankers"] = rankers(ranking.Take(100)),
                ["nearbyRankers"] = rankers(nearby),
                ["friends"] = rankers(friends),
                ["userCaches"] = GuildCaches(ranking.Take(100).Concat(nearby).Concat(friends).Distinct())
            };
        }

        // RankingArena.ReadTopRanking: the next 100 of the ranking after rank from.
        public JObject ReadTopRanking(int from, string arena = "rankingPVP")
        {
            return TopRankingPage(RunningRanking(arena), from, arena);
        }

        // The next 100 of a ranking after rank from (ReadTopRanking, LabArena.ReadTopRanking).
        private JObject TopRankingPage(List<UserState> ranking, int from, string arena)
        {
            List<UserState> users = ranking.Skip(from).Take(100).ToList();
            return new JObject { ["result"] = new JArray(users.Select(u => Ranker(ranking, u, arena))), ["userCaches"] = GuildCaches(users) };
        }

        // RankingArena.ReadSeasonRecord: this user's record of the running season.
        public JObject ReadSeasonRecord(string arena = "rankingPVP")
        {
            RunningRanking(arena); // NOT_IN_SEASON outside the running season
            ServerDocument.Row record = SeasonRecord(arena);
            if (record == null)
            {
                throw new GameLogicException("NO_SEASON_RECORD");
            }
            return new JObject { ["record"] = SeasonRecordJson(record) };
        }

        // RankingArena.ReadRewardInfo: the last ended season's record of this user, its rank there, and whether its reward
        // is still to receive.
        public JObject ReadRankingRewardInfo(string arena = "rankingPVP")
        {
            return SeasonRewardInfo(LastSeasonRecord(arena));
        }

        // The reward info of an ended season's record (ranking, blitz or lab arena).
        private JObject SeasonRewardInfo(ServerDocument.Row record)
        {
            if (record == null)
            {
                return new JObject { ["available"] = false, ["rank"] = null, ["record"] = null };
            }
            return new JObject
            {
                ["available"] = !seasonRewardsReceived.Contains(record.Key),
                ["rank"] = World == null ? 1 : World.Ranking(record.Key).IndexOf(this) + 1, // a user of no world is first
                ["record"] = SeasonRecordJson(record)
            };
        }

        // RankingArena.ReceiveReward: once per ended season, the reward of the tier reached (money) goes to the user.
        public void ReceiveRankingReward(string arena = "rankingPVP")
        {
            ReceiveSeasonReward(LastSeasonRecord(arena), World?.RankingSeasonRewards);
        }

        // Once per ended season's record, the reward of its tier (rewards by tier name; none without them) goes to the user.
        private void ReceiveSeasonReward(ServerDocument.Row record, Dictionary<string, List<string[]>> rewards)
        {
            if (record == null || !seasonRewardsReceived.Add(record.Key))
            {
                throw new GameLogicException("NO_SEASON_REWARD");
            }
            List<string[]> reward;
            GiveMoney(rewards != null && rewards.TryGetValue((string)record.Fields[7], out reward) ? reward : new List<string[]>());
        }

        // RankingArena.Wait (inSeason: in the running season only), RankingPVP.Wait: into the match queue with one of the
        // user's decks; Cancel takes the user out again. A user of a world waits in its Ranking queue, matched and confirmed
        // as InstantPVP's; without a world no other player is matched: Confirm is refused.
        public void WaitRankingMatch(int deckIndex, bool inSeason)
        {
            if (inSeason)
            {
                RunningRanking(); // NOT_IN_SEASON outside the running season
            }
            Deck(deckIndex);
            WaitQueue("Ranking", () => PvpUserInfo(deckIndex));
        }

        private void WaitQueue(string duelType, Func<JObject> player)
        {
            if (inRankingQueue)
            {
                throw new GameLogicException("ALREADY_IN_QUEUE");
            }
            if (World != null)
            {
                WaitMatch(duelType, player());
            }
            inRankingQueue = true;
        }

        public void CancelRankingMatch()
        {
            if (!inRankingQueue)
            {
                throw new GameLogicException("NOT_IN_QUEUE");
            }
            inRankingQueue = false;
            if (World != null)
            {
                CancelInstantPVP();
            }
        }

        public void ConfirmRankingMatch()
        {
            if (World == null || !inRankingQueue)
            {
                throw new GameLogicException(inRankingQueue ? "NOT_MATCHED" : "NOT_IN_QUEUE");
            }
            ConfirmInstantPVP();
        }

        public bool IsInRankingQueue
        {
            get { return inRankingQueue; }
        }

        // The server's AI match (RankingPVP.StartAI: the rank duel of a player of the first tier): its AI opponent
        // (PVPUserInfo) and the duel the server's rules set up, kept as an infinity stage is (AddInfinityStage).
        public void AddRankingAIMatch(JObject opponent, string serializedDuel)
        {
            AddInfinityStage("RankingPVE", opponent, serializedDuel);
        }

        // RankingPVP.StartAI: the room (duelType RankingAI) pairs the user, with the deck of deckIndex, with the AI.
        public JObject StartRankingAI(int deckIndex)
        {
            if (!infinityStages.ContainsKey("RankingPVE"))
            {
                throw new GameLogicException("NO_AI_MATCH");
            }
            JObject started = StartInfinity("RankingPVE", deckIndex);
            started["roomInfo"]["duelType"] = "RankingAI";
            StartRankedMatch("rankingPVP", (JObject)started["roomInfo"]["playerA"]);
            EnterPVPRoom(started);
            return started;
        }

        // The running season's ranking (the arena's records); NOT_IN_SEASON outside it.
        private List<UserState> RunningRanking(string arena = "rankingPVP")
        {
            if (World == null || !World.IsInRankingSeason())
            {
                throw new GameLogicException("NOT_IN_SEASON");
            }
            return World.Ranking(arena);
        }

        // the last ended season's record (its key "<arena>:<n>", not the running season's)
        private ServerDocument.Row LastSeasonRecord(string arena = "rankingPVP")
        {
            return Document.Table(SeasonRecordTypeId).LastOrDefault(r => r.Key.StartsWith(arena + ":") && (World == null || r.Key != World.RankingSeasonKey?.Replace("rankingPVP", arena)));
        }

        // PVPRanker of a user of the ranking.
        private static JObject Ranker(List<UserState> ranking, UserState user, string arena)
        {
            ServerDocument.Row account = user.Document.Find(AccountTypeId, "");
            ServerDocument.Row record = user.SeasonRecord(arena);
            return new JObject
            {
                ["rank"] = ranking.IndexOf(user) + 1, ["userId"] = user.UserId, ["userName"] = new JValue(account.Fields[2]), ["deck"] = null,
                ["tier"] = new JValue(record.Fields[7]), ["score"] = new JValue(record.Fields[8]), ["win"] = new JValue(record.Fields[2]), ["lose"] = new JValue(record.Fields[3])
            };
        }

        private static JObject SeasonRecordJson(ServerDocument.Row record)
        {
            return new JObject
            {
                ["rankingName"] = record.Key, ["count"] = new JValue(record.Fields[1]), ["win"] = new JValue(record.Fields[2]), ["lose"] = new JValue(record.Fields[3]),
                ["concede"] = new JValue(record.Fields[4]), ["lastWin"] = new JValue(record.Fields[6]), ["tier"] = new JValue(record.Fields[7]), ["tierScore"] = new JValue(record.Fields[8])
            };
        }

        public const int SpecificDeckTypeId = 2100000176;
        public const int EliminationTypeId = 2100000185;
        public const int EliminationSeasonRecordTypeId = 2100000184;
        public const int LeaderTypeId = 2100000115;

        // A leader the user has (LeaderRow: its key only), which the client's AI picks its leaders among.
        public void AddLeader(string leaderName)
        {
            Document.Add(LeaderTypeId, leaderName);
        }

        // An elimination tier as the game's EliminationTierData gives it: its lowest score (a tier runs up to the next one's) and what a win or a loss moves.
        public class EliminationTier
        {
            public string Name;
            public int ScoreMinRange;
            public int WinScore;
            public int LoseScore;
        }

        private string eliminationSeasonKey;
        private long eliminationStartTime;
        private long eliminationEndTime;
        private List<EliminationTier> eliminationTiers;
        private JObject eliminationOpponent;

        // The elimination season running from now until endTime (unix seconds), its tiers in order (lowest first), and the opponent
        // (EliminationUserInfo: userId, userName, userLevel, deck as DeckInfo) that Elimination.Start matches the user with.
        public void StartEliminationSeason(string seasonKey, long endTime, List<EliminationTier> tiers, JObject opponent)
        {
            eliminationSeasonKey = seasonKey;
            eliminationStartTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            eliminationEndTime = endTime;
            eliminationTiers = tiers;
            eliminationOpponent = opponent;
        }

        // The user's record of a season (EliminationSeasonRecordRow, key rankingName; fields count, win, lose, concede,
        // recentMatchUserIds, tier, tierScore, rewarded, finalRank, lastDate, promoteRewardTier).
        public void AddEliminationRecord(string seasonKey, string tier, int tierScore, int? finalRank)
        {
            Document.Add(EliminationSeasonRecordTypeId, seasonKey, 0, 0, 0, 0, "[]", tier, tierScore, false, finalRank, DateTimeOffset.UtcNow.ToUnixTimeSeconds(), null);
        }

        // Elimination.ReadSeasonInfo: the season as PVPSeason (Running until its end time, then Finishing).
        public JObject EliminationSeason()
        {
            string phase = eliminationSeasonKey == null ? null : DateTimeOffset.UtcNow.ToUnixTimeSeconds() < eliminationEndTime ? "Running" : "Finishing";
            return phase == null ? null : new JObject { ["seasonKey"] = eliminationSeasonKey, ["phase"] = phase, ["scheduleId"] = null, ["startTime"] = eliminationStartTime, ["endTime"] = eliminationEndTime };
        }

        // Elimination.ReadSeasonRecord (and the calls of a running season): the season's record, begun in the lowest tier.
        public ServerDocument.Row EliminationRecord()
        {
            if (eliminationSeasonKey == null || DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= eliminationEndTime)
            {
                throw new GameLogicException("NOT_IN_SEASON");
            }
            ServerDocument.Row record = Document.Find(EliminationSeasonRecordTypeId, eliminationSeasonKey);
            if (record == null)
            {
                AddEliminationRecord(eliminationSeasonKey, eliminationTiers[0].Name, eliminationTiers[0].ScoreMinRange, null);
                record = Document.Find(EliminationSeasonRecordTypeId, eliminationSeasonKey);
            }
            return record;
        }

        // Elimination.WriteDeck: the elimination deck (SpecificDeckRow "Elimination": deckName, leaderCard, cards), of the user's cards.
        public void WriteEliminationDeck(string deckName, string leaderCard, List<string> cards)
        {
            CheckCards(cards);
            WriteSpecificDeck("Elimination", deckName, leaderCard, cards);
        }

        // A mode's own deck (SpecificDeckRow by the mode's key: deckName, leaderCard, the cards as a JSON list), written whole.
        private void WriteSpecificDeck(string key, string deckName, string leaderCard, List<string> cards)
        {
            ServerDocument.Row deck = Document.Find(SpecificDeckTypeId, key);
            if (deck == null)
            {
                Document.Add(SpecificDeckTypeId, key, deckName, leaderCard, JsonConvert.SerializeObject(cards));
            }
            else
            {
                Document.Update(deck, deckName, leaderCard, JsonConvert.SerializeObject(cards));
            }
        }

        // Elimination.Start: in a running season, with a written elimination deck; the opponent becomes the user's
        // EliminationRow (rankingName, opponentUserId, opponentUserName) until the duel is finished; the duel, which the
        // client makes itself, runs in the user's room (DuelRoom.NewEliminationDuel).
        public JObject StartElimination()
        {
            EliminationRecord();
            if (Document.Find(SpecificDeckTypeId, "Elimination") == null)
            {
                throw new GameLogicException("NO_ELIMINATION_DECK");
            }
            ServerDocument.Row playing = Document.Find(EliminationTypeId, "");
            object[] fields = { eliminationSeasonKey, eliminationOpponent.Value<long>("userId"), eliminationOpponent.Value<string>("userName") };
            if (playing == null)
            {
                Document.Add(EliminationTypeId, "", fields);
            }
            else
            {
                Document.Update(playing, fields);
            }
            ServerDocument.Row deck = Document.Find(SpecificDeckTypeId, "Elimination");
            duelRoom = new DuelRoom(DuelRoom.NewEliminationDuel((string)deck.Fields[2], (string)deck.Fields[1], (int)Document.Find(LevelAndExpTypeId, "").Fields[0], eliminationOpponent), this);
            return eliminationOpponent;
        }

        // Elimination.Finish (result: PVPResult 0 win, 1 lose, 2 concede): the started duel is counted in the season's
        // record and its score moves by the tier's WinScore or LoseScore (not below 0); the score's range gives the tier
        // (a tier passed upward is kept as promoteRewardTier). The duel is over: its EliminationRow goes. The room's ended
        // duel gives the win or the loss (a concede it shows lost stays a concede).
        public void FinishElimination(int result)
        {
            bool? won = duelRoom?.IsWinner(this);
            result = won == true ? 0 : won == false && result == 0 ? 1 : result;
            ServerDocument.Row record = EliminationRecord();
            ServerDocument.Row playing = Document.Find(EliminationTypeId, "");
            if (playing == null || (string)playing.Fields[0] != eliminationSeasonKey)
            {
                throw new GameLogicException("NOT_IN_ELIMINATION_DUEL");
            }
            object[] f = (object[])record.Fields.Clone();
            int tierIndex = eliminationTiers.FindIndex(t => t.Name == (string)f[5]);
            int score = Math.Max(0, (int)f[6] + (result == 0 ? eliminationTiers[tierIndex].WinScore : eliminationTiers[tierIndex].LoseScore));
            int newIndex = eliminationTiers.FindLastIndex(t => t.ScoreMinRange <= score);
            f[0] = (int)f[0] + 1;
            f[1 + result] = (int)f[1 + result] + 1;
            var recent = JsonConvert.DeserializeObject<List<long>>((string)f[4]);
            recent.Add((long)playing.Fields[1]);
            f[4] = JsonConvert.SerializeObject(recent);
            f[5] = eliminationTiers[newIndex].Name;
            f[6] = score;
            f[9] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            f[10] = newIndex > tierIndex ? eliminationTiers[newIndex].Name : f[10];
            Document.Update(record, f);
            Document.Delete(playing);
        }

        // Elimination.ReadRanking: the stand-in ranks the world's users with a record of the season by tier score
        // (EliminationUserInfo), itself among them; friends are not ranked apart.
        public JObject EliminationRanking(string seasonKey)
        {
            var users = World == null ? new List<UserState> { this } : World.Users.Values.ToList();
            var ranked = users.Select(u => new { User = u, Record = u.Document.Find(EliminationSeasonRecordTypeId, seasonKey) })
                .Where(r => r.Record != null).OrderByDescending(r => (int)r.Record.Fields[6]).ToList();
            var rankers = new JArray();
            var caches = new JObject();
            JObject me = null;
            foreach (var r in ranked)
            {
                ServerDocument.Row account = r.User.Document.Find(AccountTypeId, "");
                var info = new JObject { ["userId"] = r.User.UserId, ["userName"] = (string)account.Fields[2], ["userLevel"] = (int)r.User.Document.Find(LevelAndExpTypeId, "").Fields[0],
                    ["deck"] = null, ["score"] = (int)r.Record.Fields[6], ["rank"] = rankers.Count + 1, ["win"] = (int)r.Record.Fields[1], ["tier"] = (string)r.Record.Fields[5] };
                rankers.Add(info);
                caches[r.User.UserId.ToString()] = new JObject { ["userId"] = r.User.UserId, ["accountId"] = (string)account.Fields[1], ["userName"] = (string)account.Fields[2], ["level"] = info["userLevel"], ["isInGuild"] = false };
                me = r.User == this ? info : me;
            }
            return new JObject { ["myInfo"] = me, ["totalCount"] = rankers.Count, ["topRankers"] = rankers, ["nearbyRankers"] = rankers, ["friends"] = new JArray(), ["userCaches"] = caches };
        }

        // Elimination.ReadRewardInfo: the record of the last season before the running one (available while not rewarded), with its final rank.
        public JObject EliminationRewardInfo()
        {
            ServerDocument.Row last = Document.Table(EliminationSeasonRecordTypeId).LastOrDefault(r => r.Key != eliminationSeasonKey || DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= eliminationEndTime);
            return new JObject { ["available"] = last != null && !(bool)last.Fields[7], ["rank"] = last == null ? null : (int?)last.Fields[8], ["record"] = last == null ? null : EliminationRecordJson(last) };
        }

        // Elimination.ReceiveReward: once, for the season that ReadRewardInfo offers; the record is marked rewarded (the
        // stand-in keeps no reward items to give for SeasonRewardName).
        public void ReceiveEliminationReward()
        {
            ServerDocument.Row last = Document.Table(EliminationSeasonRecordTypeId).LastOrDefault(r => r.Key != eliminationSeasonKey || DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= eliminationEndTime);
            if (last == null || (bool)last.Fields[7])
            {
                throw new GameLogicException("NO_ELIMINATION_REWARD");
            }
            object[] f = (object[])last.Fields.Clone();
            f[7] = true;
            Document.Update(last, f);
        }

        // An EliminationSeasonRecordRow as a reply carries it (its fields by name).
        public static JObject EliminationRecordJson(ServerDocument.Row record)
        {
            object[] f = record.Fields;
            return new JObject { ["rankingName"] = record.Key, ["count"] = (int)f[0], ["win"] = (int)f[1], ["lose"] = (int)f[2], ["concede"] = (int)f[3], ["recentMatchUserIds"] = JArray.Parse((string)f[4]),
                ["tier"] = (string)f[5], ["tierScore"] = (int)f[6], ["rewarded"] = (bool)f[7], ["finalRank"] = (int?)f[8], ["lastDate"] = (long)f[9], ["promoteRewardTier"] = (string)f[10] };
        }

        // A session's user with no account yet (its login gets NO_SUCH_USER): an empty document that Anonymous.NewUser fills.
        public UserState(long userId, World world)
        {
            Document = new ServerDocument(userId);
            World = world;
        }

        // Anonymous.NewUser: the account (the client's account id, name, profile image), level 1, the deck structure, the
        // initial deck (SetInitialDeck) when one is set and the story's first stage (AddStages) finished, as the client's
        // tutorial takes it (JoinBattleLineModule reads no stage row as 100000 finished), when the user has none; a name
        // another user of the world holds is refused. The user is then found by that name.
        public void NewUser(string accountId, string userName, string profileImage, string country = null)
        {
            if (Document.Find(AccountTypeId, "") != null)
            {
                throw new GameLogicException("ALREADY_HAS_ACCOUNT");
            }
            if (World != null && World.Users.ContainsKey(userName))
            {
                throw new GameLogicException("DUPLICATE_NAME");
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Document.Add(AccountTypeId, "", Document.DocId, accountId, userName, null, false, null, 1, profileImage, now, "", null, null, 1, null, null);
            Document.Add(LevelAndExpTypeId, "", 1, 0, null);
            Document.Add(DeckStructureTypeId, "", "[]", 0L);
            if (initialDeck != null)
            {
                GiveInitialDeck();
            }
            List<string> story;
            if (stageIds.TryGetValue("story", out story)) // the tutorial's first stage, played before the account was made: finished
            {
                Document.Add(StageTypeId, "story", null, story[0], story[0], now, now, story[0]);
            }
            Country = country;
            if (World != null)
            {
                World.Users[userName] = this;
            }
        }

        public string Country; // the country NewUser was given, which user caches carry

        public const int StageHistoryTypeId = 2100000136;
        private readonly Dictionary<string, List<string[]>[]> stageRewards = new Dictionary<string, List<string[]>[]>();

        // A stage's rewards (campaign or event stage) as its data row names them (FirstWinReward, RepeatWinReward), rows as
        // the parcel keeps them (["money", moneyType, amount], ["card", name, count]).
        public void SetStageRewards(string stageId, List<string[]> firstWin, List<string[]> repeatWin)
        {
            stageRewards[stageId] = new[] { firstWin, repeatWin };
        }

        // Stage.Finish: the stage must be the kind's nowPlaying (a Stage.Start not yet finished or cancelled). It stops
        // playing and becomes lastPlayed; won (the finish record's IsWin), it becomes maxFinished (and lifetimeMaxFinished)
        // if past them, its StageHistoryRow (key stageId; star1-3) keeps the stars reached, and its reward (the first-win
        // one while it was never finished, else the repeat one) is given with a STAGE_REWARD receipt naming the stage
        // (what 002's MailModule.PopStageRewards reads).
        public void FinishStage(string stageType, string stageId, bool won, List<bool> stars)
        {
            ServerDocument.Row stage = Document.Find(StageTypeId, stageType);
            if (stage == null || (string)stage.Fields[0] != stageId)
            {
                throw new GameLogicException("STAGE_NOT_PLAYING " + stageType + " " + stageId);
            }
            List<string> ids = stageIds[stageType];
            string maxFinished = (string)stage.Fields[2];
            string lifetimeMaxFinished = (string)stage.Fields[5];
            bool firstWin = maxFinished == null || ids.IndexOf(maxFinished) < ids.IndexOf(stageId);
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (won && firstWin)
            {
                maxFinished = stageId;
            }
            if (won && (lifetimeMaxFinished == null || ids.IndexOf(lifetimeMaxFinished) < ids.IndexOf(stageId)))
            {
                lifetimeMaxFinished = stageId;
            }
            Document.Update(stage, null, stageId, maxFinished, stage.Fields[3], now, lifetimeMaxFinished);
            if (!won)
            {
                return;
            }
            ServerDocument.Row history = Document.Find(StageHistoryTypeId, stageId);
            if (history == null)
            {
                Document.Add(StageHistoryTypeId, stageId, stars[0], stars[1], stars[2]);
            }
            else
            {
                Document.Update(history, (bool)history.Fields[0] || stars[0], (bool)history.Fields[1] || stars[1], (bool)history.Fields[2] || stars[2]);
            }
            GiveStageReward(stageId, firstWin, "stageId", now);
        }

        // The stage's reward (SetStageRewards; the first-win one or the repeat one) to the user, with a STAGE_REWARD receipt
        // naming the stage under argKey (what 002's MailModule.PopStageRewards/PopEventStageRewards read).
        private void GiveStageReward(string stageId, bool firstWin, string argKey, long now)
        {
            List<string[]>[] rewards;
            if (!stageRewards.TryGetValue(stageId, out rewards))
            {
                return;
            }
            List<string[]> reward = firstWin ? rewards[0] : rewards[1];
            foreach (string[] item in reward)
            {
                if (item[0] == "money")
                {
                    GiveMoney(new List<string[]> { item });
                    continue;
                }
                GiveCard(item[1], int.Parse(item[2]), now);
            }
            string templateMsg = new JObject { ["TemplateKey"] = "STAGE_REWARD", ["TemplateArgs"] = new JObject { [argKey] = stageId } }.ToString(Formatting.None);
            Document.Add(ReceiptTypeId, null, templateMsg, ParcelJson(reward), now, now + 86400);
        }

        // Stage.Cancel (a drawn duel): the kind's stage playing stops and becomes lastPlayed; nothing is finished.
        public void CancelStage(string stageType)
        {
            ServerDocument.Row stage = Document.Find(StageTypeId, stageType);
            if (stage == null || stage.Fields[0] == null)
            {
                throw new GameLogicException("STAGE_NOT_PLAYING " + stageType);
            }
            Document.Update(stage, null, stage.Fields[0], stage.Fields[2], stage.Fields[3], DateTimeOffset.UtcNow.ToUnixTimeSeconds(), stage.Fields[5]);
        }

        // EventStage.Finish: the stage must be PlayingEventStage's nowPlaying (an EventStage.Start not yet finished or
        // cancelled), which stops; won (the finish record's IsWin), the stage's record counts one more clear today and in
        // total, and its reward (the first-win one while it was never cleared) is given as Stage.Finish gives it, the
        // receipt naming it as eventStageId. The stars are not kept (no table of the user document holds them).
        public void FinishEventStage(string stageId, bool won)
        {
            ServerDocument.Row playing = Document.Find(PlayingEventStageTypeId, "");
            if (playing == null || (string)playing.Fields[0] != stageId)
            {
                throw new GameLogicException("EVENT_STAGE_NOT_PLAYING " + stageId);
            }
            Document.Update(playing, null, false);
            if (!won)
            {
                return;
            }
            ServerDocument.Row record = Document.Find(EventStageRecordTypeId, stageId);
            int totalProgress = (int)record.Fields[4];
            Document.Update(record, record.Fields[0], (int)record.Fields[1] + 1, record.Fields[2], record.Fields[3], totalProgress + 1);
            GiveStageReward(stageId, totalProgress == 0, "eventStageId", DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }

        // EventStage.Cancel (a drawn duel): the event stage playing stops; nothing is cleared.
        public void CancelEventStage()
        {
            ServerDocument.Row playing = Document.Find(PlayingEventStageTypeId, "");
            if (playing == null || playing.Fields[0] == null)
            {
                throw new GameLogicException("EVENT_STAGE_NOT_PLAYING");
            }
            Document.Update(playing, null, false);
        }

        private readonly Dictionary<int, int> requiredExps = new Dictionary<int, int>();

        // The exp a level needs to reach the next, as the game's level table (Data/UserLevelExpData) gives it.
        public void SetRequiredExp(int level, int requiredExp)
        {
            requiredExps[level] = requiredExp;
        }

        // Testing.AddMoney: the amount comes in as free money.
        public void AddMoney(string moneyType, int amount)
        {
            GiveMoney(new List<string[]> { new[] { "money", moneyType, amount.ToString() } });
        }

        // Takes an amount (Testing.ConsumeMoney, prices, tickets): free money first, then cash; more than the user has is refused.
        public void ConsumeMoney(string moneyType, int amount)
        {
            if (Money(moneyType) < amount)
            {
                throw new GameLogicException("NOT_ENOUGH_MONEY " + moneyType);
            }
            ServerDocument.Row money = Document.Find(MoneyTypeId, moneyType);
            if (money != null)
            {
                int free = (int)money.Fields[0];
                int fromFree = Math.Min(free, amount);
                SetMoney(moneyType, free - fromFree, (int)money.Fields[1] - (amount - fromFree));
            }
        }

        // TestingCard.AddMany: count copies of each card; a card not owned comes in at level 1, its other copies as extra.
        public void AddCards(List<string> cardNames, int count)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (string cardName in cardNames)
            {
                GiveCard(cardName, count, now);
            }
        }

        // Testing.SetStoryProgress: the kind's StageRow gets stageId as its last finished stage (maxFinished); its
        // lifetimeMaxFinished keeps the highest stage ever finished.
        public void SetStoryProgress(string stageType, string stageId)
        {
            ServerDocument.Row stage = Document.Find(StageTypeId, stageType);
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            int id, lifetime;
            if (stage == null)
            {
                Document.Add(StageTypeId, stageType, null, null, stageId, null, now, stageId);
            }
            else
            {
                bool higher = !int.TryParse((string)stage.Fields[5], out lifetime) || (int.TryParse(stageId, out id) && id > lifetime);
                Document.Update(stage, stage.Fields[0], stage.Fields[1], stageId, stage.Fields[3], now, higher ? stageId : stage.Fields[5]);
            }
        }

        // Testing.EnforceSetLevelAndExp: the user's level and exp (LevelAndExpRow, with the level's required exp; the account's level).
        public void SetLevelAndExp(int level, int exp)
        {
            int required;
            Document.Update(Document.Find(LevelAndExpTypeId, ""), level, exp, requiredExps.TryGetValue(level, out required) ? required : (int?)null);
            ServerDocument.Row account = Document.Find(AccountTypeId, "");
            object[] fields = (object[])account.Fields.Clone();
            fields[6] = level;
            Document.Update(account, fields);
        }

        // Testing.AddExp: the exp comes in; each time it reaches the level's required exp (SetRequiredExp) that exp is
        // spent and the level goes up.
        public void AddExp(int amount)
        {
            ServerDocument.Row row = Document.Find(LevelAndExpTypeId, "");
            int level = (int)row.Fields[0];
            int exp = (int)row.Fields[1] + amount;
            int required;
            while (requiredExps.TryGetValue(level, out required) && exp >= required)
            {
                exp -= required;
                level++;
            }
            SetLevelAndExp(level, exp);
        }

        // The guild screens (Guild.*); errors are the keys the guild screen's error popup shows (Text/Guild/Popup/Error/<key>).
        // GuildCreationLevel and GuildCreationCost (gold) are the client's when no server constant gives them. Ranks in
        // GuildRank's order; what a rank may do is what the screens offer it: CoLeader and Leader kick and set ranks below
        // their own (the Leader any), Elder and up answer join requests, the Leader hands leadership (becoming CoLeader)
        // and disbands, the others quit.
        private const int GuildCreationLevel = 15;
        private const int GuildCreationCost = 5000;
        private static readonly string[] GuildRanks = { "Member", "Elder", "CoLeader", "Leader" };

        // Guild.Create: by a user in no guild, of GuildCreationLevel, who pays GuildCreationCost gold (free first, then
        // cash), under a name no guild has; the user's pending join request is dropped. The user leads the new guild.
        public JObject CreateGuild(string name, string emblem, string location, bool isPublic, int minLevel, int maxLevel)
        {
            if ((bool)Document.Find(AccountTypeId, "").Fields[4] || (int)Document.Find(LevelAndExpTypeId, "").Fields[0] < GuildCreationLevel)
            {
                throw new GameLogicException("PERMISSION_DENIED");
            }
            if (World.Guilds.Values.Any(g => string.Equals(g.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new GameLogicException("DUPLICATE_NAME");
            }
            if (Money("Gold") < GuildCreationCost)
            {
                throw new GameLogicException("NOT_ENOUGH_MONEY");
            }
            ConsumeMoney("Gold", GuildCreationCost);
            foreach (World.Guild requested in World.Guilds.Values)
            {
                requested.Requests.Remove(this);
            }
            string account = "guild_" + UserId + "_" + ++World.GuildsCreated;
            World.AddGuild(account, name, this);
            World.Guild guild = World.Guilds[account];
            SetGuildOption(guild, emblem, location, isPublic, minLevel, maxLevel, "");
            World.AddChatItem(guild, "system", new JObject { ["SubType"] = "RoomCreated" }, this); // the chat's first item, the client's RoomCreated notice
            return GuildReply(guild, 0);
        }

        // Guild.Search: the guilds whose name holds the keyword, with their members' caches.
        public JObject SearchGuilds(string keyword)
        {
            var found = World.Guilds.Values.Where(g => g.Name.IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            return new JObject { ["response"] = new JArray(found.Select(GuildResponse)), ["userCaches"] = GuildCaches(found.SelectMany(g => g.Members)) };
        }

        // Guild.SearchRecommended: the open guilds, but the user's own, whose level limits take the user's level.
        public JObject SearchRecommendedGuilds()
        {
            int level = (int)Document.Find(LevelAndExpTypeId, "").Fields[0];
            var found = World.Guilds.Values.Where(g => g.Open && !g.Members.Contains(this) && (g.MinLevel ?? 0) <= level && level <= (g.MaxLevel ?? int.MaxValue));
            return new JObject { ["response"] = new JArray(found.Select(GuildResponse)) };
        }

        // Guild.Sync: the user's guild; its members (and their caches) only when memberVersion is not the guild's.
        public JObject SyncGuild(long memberVersion)
        {
            return GuildReply(MemberGuild(), memberVersion);
        }

        // Guild.GetMemberStatusList: the stand-in serves one logged-in user at a time, the caller: the one online.
        public JObject GuildMemberStatusList()
        {
            return new JObject { ["membersStatus"] = new JArray(MemberGuild().Members.Select(m => new JObject { ["userId"] = m.UserId, ["isOnline"] = m == this, ["lastLogoutTime"] = null })) };
        }

        // Guild.CancelRequestJoin: the user's pending request is dropped; the account names no guild.
        public void CancelGuildJoinRequest()
        {
            World.Guild guild = World.Guilds.Values.FirstOrDefault(g => g.Requests.Remove(this));
            if (guild == null)
            {
                throw new GameLogicException("NO_SUCH_JOIN_REQUEST");
            }
            SetGuild(null, false);
            foreach (UserState member in guild.Members.FindAll(m => GuildRankOf(guild, m) >= Array.IndexOf(GuildRanks, "Elder")))
            {
                World.PushInbox(member, 6, new JArray { "join_canceled", guild.Requests.Count }); // the requests' count, as RequestJoin tells it
            }
        }

        // Guild.RejectJoin
        public JObject RejectGuildJoin(string userName)
        {
            UserState other = OtherUser(userName);
            World.Guild guild = RankedGuild("Elder");
            if (!guild.Requests.Remove(other))
            {
                throw new GameLogicException("NO_SUCH_JOIN_REQUEST");
            }
            other.SetGuild(null, false);
            World.PushInbox(other, 6, new JArray { "rejected" }); // GuildJoinRejectMessage
            return new JObject { ["response"] = GuildResponse(guild) };
        }

        // Guild.Kick: the member leaves the guild and the member's account names none.
        public JObject KickGuildMember(string userName)
        {
            World.Guild guild = RankedGuild("CoLeader");
            UserState other = GuildMemberBelow(guild, userName);
            LeaveGuild(guild, other);
            World.PushInbox(other, 6, new JArray { "kicked" }); // GuildKickedMessage
            World.AddChatItem(guild, "notification", new JObject { ["SubType"] = "Kick", ["TargetUserName"] = userName }, null); // the guild chat's notices
            return GuildReply(guild, 0);
        }

        // Guild.SetRank: to a rank below the caller's (the Leader's: below Leader).
        public JObject SetGuildRank(string userName, string newRank)
        {
            World.Guild guild = RankedGuild("CoLeader");
            UserState other = GuildMemberBelow(guild, userName);
            int rank = Array.IndexOf(GuildRanks, newRank);
            if (rank < 0 || rank >= Math.Min(GuildRankOf(guild, this), Array.IndexOf(GuildRanks, "Leader")))
            {
                throw new GameLogicException("PERMISSION_DENIED");
            }
            guild.Ranks[other] = newRank;
            ++guild.MemberVersion;
            World.AddChatItem(guild, "notification", new JObject { ["SubType"] = newRank, ["TargetUserName"] = userName }, null);
            return new JObject { ["response"] = GuildResponse(guild) };
        }

        // Guild.SetNewLeader
        public JObject SetNewGuildLeader(string userName)
        {
            World.Guild guild = RankedGuild("Leader");
            UserState other = GuildMemberBelow(guild, userName);
            guild.Leader = other;
            guild.Ranks.Remove(other);
            guild.Ranks[this] = "CoLeader";
            ++guild.MemberVersion;
            World.AddChatItem(guild, "notification", new JObject { ["SubType"] = "Leader", ["TargetUserName"] = userName }, null);
            return new JObject { ["response"] = GuildResponse(guild) };
        }

        // Guild.Quit: a member but the Leader (who disbands).
        public void QuitGuild()
        {
            World.Guild guild = MemberGuild();
            if (guild.Leader == this)
            {
                throw new GameLogicException("PERMISSION_DENIED");
            }
            LeaveGuild(guild, this);
            World.AddChatItem(guild, "notification", new JObject { ["SubType"] = "Quit", ["FromUserName"] = (string)Document.Find(AccountTypeId, "").Fields[2] }, null);
        }

        // Guild.Disband: the guild is gone; its members' and requesters' accounts name none.
        public void DisbandGuild()
        {
            World.Guild guild = RankedGuild("Leader");
            foreach (UserState user in guild.Members.Concat(guild.Requests))
            {
                user.SetGuild(null, false);
            }
            World.Guilds.Remove(guild.Account);
        }

        // Guild.SetOption
        public JObject SetGuildOption(string emblem, string location, bool isPublic, int minLevel, int maxLevel, string notice)
        {
            World.Guild guild = RankedGuild("Elder");
            SetGuildOption(guild, emblem, location, isPublic, minLevel, maxLevel, notice);
            return new JObject { ["response"] = GuildResponse(guild) };
        }

        private static void SetGuildOption(World.Guild guild, string emblem, string location, bool isPublic, int minLevel, int maxLevel, string notice)
        {
            guild.Emblem = emblem;
            guild.Region = location;
            guild.Open = isPublic;
            guild.MinLevel = minLevel;
            guild.MaxLevel = maxLevel;
            guild.Notice = notice;
        }

        private static int GuildRankOf(World.Guild guild, UserState member)
        {
            return Array.IndexOf(GuildRanks, guild.Rank(member));
        }

        // The user's guild, where the user is of rank least or above.
        private World.Guild RankedGuild(string least)
        {
            World.Guild guild = MemberGuild();
            if (GuildRankOf(guild, this) < Array.IndexOf(GuildRanks, least))
            {
                throw new GameLogicException("PERMISSION_DENIED");
            }
            return guild;
        }

        // Another member of the guild, of a rank below the user's unless the user is the Leader.
        private UserState GuildMemberBelow(World.Guild guild, string userName)
        {
            UserState other = OtherUser(userName);
            if (!guild.Members.Contains(other))
            {
                throw new GameLogicException("NOT_GUILD_MEMBER");
            }
            if (guild.Leader != this && GuildRankOf(guild, other) >= GuildRankOf(guild, this))
            {
                throw new GameLogicException("PERMISSION_DENIED");
            }
            return other;
        }

        private static void LeaveGuild(World.Guild guild, UserState member)
        {
            guild.Members.Remove(member);
            guild.Ranks.Remove(member);
            ++guild.MemberVersion;
            member.SetGuild(null, false);
        }

        // A reply's response (GuildResponse) and userCaches: members (and their caches) left out where the caller's
        // memberVersion is the guild's, the requesters' caches always.
        private static JObject GuildReply(World.Guild guild, long memberVersion)
        {
            JObject response = GuildResponse(guild);
            bool members = memberVersion != guild.MemberVersion;
            if (!members)
            {
                response["users"] = null;
            }
            return new JObject { ["response"] = response, ["userCaches"] = GuildCaches(members ? guild.Members.Concat(guild.Requests) : guild.Requests) };
        }

        // UserCacheItems by user id: the account's fields, its country (as NewUser got it) and its guild's name and level.
        private static JObject GuildCaches(IEnumerable<UserState> users)
        {
            var caches = new JObject();
            foreach (UserState user in users)
            {
                object[] account = user.Document.Find(AccountTypeId, "").Fields;
                World.Guild guild = null;
                if ((bool)account[4] && user.World != null)
                {
                    user.World.Guilds.TryGetValue((string)account[3], out guild);
                }
                caches[user.UserId.ToString()] = new JObject { ["userId"] = user.UserId, ["accountId"] = new JValue(account[1]), ["userName"] = new JValue(account[2]),
                    ["level"] = new JValue(user.Document.Find(LevelAndExpTypeId, "").Fields[0]), ["guildAccount"] = new JValue(account[3]), ["isInGuild"] = new JValue(account[4]),
                    ["profileImage"] = new JValue(account[7]), ["title"] = new JValue(account[14]), ["country"] = user.Country,
                    ["guildName"] = guild?.Name, ["guildLevel"] = guild?.Level };
            }
            return caches;
        }

        public const int ShopTypeId = 2100000112;

        private class ShopRefresh
        {
            public int Size;
            public string MoneyType;
            public List<int> Prices;
            public int MaxCount;
        }

        private readonly Dictionary<string, ShopRefresh> shopRefreshes = new Dictionary<string, ShopRefresh>();
        private readonly Dictionary<string, int> shopItemCounts = new Dictionary<string, int>();
        private readonly Dictionary<string, DateTime[]> shopItemPeriods = new Dictionary<string, DateTime[]>();
        private readonly Dictionary<string, string> cardRarities = new Dictionary<string, string>();
        private readonly Random shopRandom = new Random();

        // The shop day: 002's EpochDateBorder.BorderShop, the day turning at 06:00 in the account's time zone (the
        // stand-in's accounts have none: UTC), days since 1970.
        public static int ShopToday()
        {
            return (int)Math.Floor((DateTime.UtcNow - new DateTime(1970, 1, 1) - TimeSpan.FromHours(6)).TotalDays);
        }

        // A shop selling `size` of its items (those added before with AddShopItem under its name), as of shop day
        // startDate. ShopRow's fields: shopId, startDate, catalog (the items' names, JSON list), -, refreshCount, userLevel,
        // itemsInData. refreshPrice/refreshMaxCount/refreshMoneyType as 002's ShopData columns ("0/50/100": the price of
        // each refresh of the day, the last one's from refreshMaxCount on); a shop without a refresh price is not refreshable.
        public void AddShop(string shopName, int size, int startDate, string refreshMoneyType, string refreshPrice, int refreshMaxCount)
        {
            List<ServerDocument.Row> pool = Document.Table(ShopItemTypeId).FindAll(r => (string)r.Fields[0] == shopName);
            pool.ForEach(r => shopItemCounts[r.Key] = (int)r.Fields[2]);
            shopRefreshes[shopName] = new ShopRefresh { Size = size, MoneyType = refreshMoneyType, Prices = refreshPrice == null ? null : refreshPrice.Split('/').Select(int.Parse).ToList(), MaxCount = refreshMaxCount };
            string catalog = JsonConvert.SerializeObject(pool.Take(size).Select(r => r.Key).ToList());
            Document.Add(ShopTypeId, shopName, 1L, startDate, catalog, null, 0, null, "[]");
        }

        // The sale period of an item (002's ShopItemData StartDate/EndDate).
        public void SetShopItemPeriod(string itemName, DateTime start, DateTime end)
        {
            shopItemPeriods[itemName] = new[] { start, end };
        }

        // A card's rarity (CardRarity's name, as 002's Data/CardData gives it): what its copies cost by gold.
        public void SetCardRarity(string cardName, string rarity)
        {
            cardRarities[cardName] = rarity;
        }

        // Shop.ReadAll: a shop of an earlier shop day gets the day's items (re-rolled, no refreshes yet); answers the
        // special offer shop's items still to buy.
        public List<string> ReadAllShops()
        {
            int today = ShopToday();
            foreach (ServerDocument.Row shop in Document.Table(ShopTypeId))
            {
                if ((int)shop.Fields[1] != today)
                {
                    Reroll(shop, today, 0);
                }
            }
            ServerDocument.Row offers = Document.Find(ShopTypeId, "SpecialOffer"); // 002's ShopType.SpecialOffer
            List<string> catalogItems = offers == null ? new List<string>() : JsonConvert.DeserializeObject<List<string>>((string)offers.Fields[2]);
            return catalogItems.FindAll(name => (int)Document.Find(ShopItemTypeId, name).Fields[2] > 0);
        }

        // Shop.Refresh: the price of the day's next refresh is taken (as 002's ShopItemGroup shows it) and the shop re-rolled.
        public void RefreshShop(string shopName)
        {
            ServerDocument.Row shop = Document.Find(ShopTypeId, shopName);
            ShopRefresh refresh;
            if (shop == null || !shopRefreshes.TryGetValue(shopName, out refresh) || refresh.Prices == null)
            {
                throw new GameLogicException("NOT_REFRESHABLE_SHOP " + shopName);
            }
            int refreshCount = (int)shop.Fields[4];
            ConsumeMoney(refresh.MoneyType, refresh.Prices[Math.Min(refreshCount, refresh.MaxCount - 1)]);
            Reroll(shop, (int)shop.Fields[1], refreshCount + 1);
        }

        // The shop's new catalog: its size of items drawn at random from those of its pool not on sale now (then from
        // the rest when too few); each drawn item is for sale again as many times as it was added with.
        private void Reroll(ServerDocument.Row shop, int startDate, int refreshCount)
        {
            var current = JsonConvert.DeserializeObject<List<string>>((string)shop.Fields[2]);
            List<string> pool = Document.Table(ShopItemTypeId).FindAll(r => (string)r.Fields[0] == shop.Key).ConvertAll(r => r.Key);
            List<string> drawn = pool.Except(current).OrderBy(x => shopRandom.Next()).Concat(current.OrderBy(x => shopRandom.Next()))
                .Take(shopRefreshes[shop.Key].Size).ToList();
            foreach (string name in drawn)
            {
                ServerDocument.Row item = Document.Find(ShopItemTypeId, name);
                Document.Update(item, item.Fields[0], item.Fields[1], shopItemCounts[name], item.Fields[3]);
            }
            Document.Update(shop, (long)shop.Fields[0] + 1, startDate, JsonConvert.SerializeObject(drawn), null, refreshCount, null, "[]");
        }

        // Shop.CheckBuyable: the item must be on sale (its period), left and affordable; else refused with the reason.
        public bool CheckBuyable(string itemName)
        {
            ServerDocument.Row item = Document.Find(ShopItemTypeId, itemName);
            if (item == null)
            {
                throw new GameLogicException("NO_SHOP_ITEM " + itemName);
            }
            DateTime[] period;
            if (shopItemPeriods.TryGetValue(itemName, out period) && (DateTime.UtcNow < period[0] || period[1] <= DateTime.UtcNow))
            {
                throw new GameLogicException("NOT_ON_SALE " + itemName);
            }
            if ((int)item.Fields[2] <= 0)
            {
                throw new GameLogicException("NOT_AVAILABLE_SHOP_ITEM " + itemName);
            }
            KeyValuePair<string, int> price = shopItemPrices[itemName];
            if (Money(price.Key) < price.Value)
            {
                throw new GameLogicException("NOT_ENOUGH_MONEY " + price.Key);
            }
            return true;
        }

        // Shop.BuyCardByGold: the card's rarity's item (CardByGold<rarity>, as 002's card purchase popup reads it) must
        // be left; amount copies for amount times its price; one purchase of the item is used. The copies come as
        // Shop.Buy gives a parcel (a SHOP_ITEM_PURCHASED mail, delivered, and its receipt). Returns the item's name.
        public string BuyCardByGold(string cardName, int amount)
        {
            string rarity;
            ServerDocument.Row item = cardRarities.TryGetValue(cardName, out rarity) ? Document.Find(ShopItemTypeId, "CardByGold" + rarity) : null;
            if (item == null || amount <= 0 || (int)item.Fields[2] <= 0)
            {
                throw new GameLogicException("NOT_AVAILABLE_SHOP_ITEM CardByGold " + cardName);
            }
            KeyValuePair<string, int> price = shopItemPrices[item.Key];
            ConsumeMoney(price.Key, price.Value * amount);
            Document.Update(item, item.Fields[0], item.Fields[1], (int)item.Fields[2] - 1, item.Fields[3]);
            DeliverPurchase(item.Key, ParcelJson(new List<string[]> { new[] { "card", cardName, amount.ToString() } }));
            return item.Key;
        }

        private int Money(string moneyType)
        {
            ServerDocument.Row money = Document.Find(MoneyTypeId, moneyType);
            return money == null ? 0 : (int)money.Fields[0] + (int)money.Fields[1];
        }

        // The blitz arena (BlitzArena.*, BlitzPVP.*): its season runs on the world's ranking season clock, its records are
        // "blitzPVP" (the running season's) and "blitzPVP:<n>" (an ended season's) SeasonRecordRows.
        // BlitzArena.ReadSeasonInfo: the world's season under the blitz key.
        public JObject ReadBlitzSeasonInfo()
        {
            JObject info = ReadRankingSeasonInfo();
            if (info["lastSeason"].Type == JTokenType.Object)
            {
                info["lastSeason"]["seasonKey"] = World.RankingSeasonKey.Replace("rankingPVP", "blitzPVP");
            }
            return info;
        }

        // BlitzArena.WriteDeck: the blitz deck (SpecificDeckRow "Blitz": deckName, leaderCard, cards), of the user's cards.
        public void WriteBlitzDeck(string deckName, string leaderCard, List<string> cards)
        {
            CheckCards(cards);
            WriteSpecificDeck("Blitz", deckName, leaderCard, cards);
        }

        // The server's blitz AI match (BlitzPVP.StartAI: the blitz duel of a player of the first blitz tier): its AI
        // opponent (PVPUserInfo) and the duel the server's rules set up, kept as an infinity stage is.
        public void AddBlitzAIMatch(JObject opponent, string serializedDuel)
        {
            AddInfinityStage("BlitzServerPVE", opponent, serializedDuel);
        }

        // BlitzPVP.StartAI: the room (duelType BlitzAI) pairs the user, with the written blitz deck (its cards at the
        // user's card levels), with the AI.
        public JObject StartBlitzAI()
        {
            ServerDocument.Row deck = Document.Find(SpecificDeckTypeId, "Blitz");
            KeyValuePair<JObject, string> match;
            if (deck == null || !infinityStages.TryGetValue("BlitzServerPVE", out match))
            {
                throw new GameLogicException(deck == null ? "NO_BLITZ_DECK" : "NO_AI_MATCH");
            }
            var cards = new JArray(JsonConvert.DeserializeObject<List<string>>((string)deck.Fields[2]).Where(c => c != null)
                .Select(c => new JObject { ["CardName"] = c, ["Level"] = (int)Document.Find(CardTypeId, c).Fields[0] }));
            var deckInfo = new JObject { ["DeckName"] = (string)deck.Fields[0], ["LeaderCard"] = (string)deck.Fields[1], ["Cards"] = cards };
            var me = new JObject { ["userId"] = UserId, ["userName"] = (string)Document.Find(AccountTypeId, "").Fields[2], ["userLevel"] = (int)Document.Find(LevelAndExpTypeId, "").Fields[0], ["deckInfo"] = deckInfo };
            StartRankedMatch("blitzPVP", me);
            var room = new JObject { ["duelType"] = "BlitzAI", ["playerA"] = me, ["playerB"] = match.Key, ["randomSeed"] = 0, ["endSN"] = 0 };
            var started = new JObject { ["roomInfo"] = room, ["serializedDuel"] = match.Value };
            EnterPVPRoom(started);
            return started;
        }

        private bool aiPracticePlaying;
        private readonly List<string[]>[] aiPracticeRewards = { new List<string[]>(), new List<string[]>() };

        // What an AI practice gives when won and when lost, as the parcel keeps them (["money", moneyType, amount]).
        public void SetAIPracticeRewards(List<string[]> win, List<string[]> lose)
        {
            aiPracticeRewards[0] = win;
            aiPracticeRewards[1] = lose;
        }

        // Stage.StartAIPractice: with one of the user's decks; the practice plays until Stage.FinishAIPractice.
        public void StartAIPractice(int deckIndex)
        {
            Deck(deckIndex);
            aiPracticePlaying = true;
        }

        // Stage.FinishAIPractice (result: PVPResult 0 win, 1 lose, 2 concede): refused without a practice started; it
        // stops. Won, its win reward is given with a STAGE_WIN_REWARD receipt, lost (not conceded) its lose reward with a
        // STAGE_LOSE_REWARD one (the receipts 002's RewardModule.GenerateServerPveRewards pops).
        public void FinishAIPractice(int result)
        {
            if (!aiPracticePlaying)
            {
                throw new GameLogicException("AI_PRACTICE_NOT_PLAYING");
            }
            aiPracticePlaying = false;
            if (result < 2 && aiPracticeRewards[result].Count > 0)
            {
                GiveMoney(aiPracticeRewards[result]);
                AddRewardReceipt(result == 0 ? "STAGE_WIN_REWARD" : "STAGE_LOSE_REWARD", aiPracticeRewards[result], DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            }
        }

        private readonly HashSet<string> labCards = new HashSet<string>();

        // The laboratory's cards: those the game's card data marks cardTestArena, which a lab deck is made of.
        public void SetLabCards(IEnumerable<string> cardNames)
        {
            labCards.UnionWith(cardNames);
        }

        // LabArena.WriteDeck: the lab deck (SpecificDeckRow "Lab") of the laboratory's cards only (the user need not own
        // them), at most 12 (an empty slot comes as null).
        public void WriteLabDeck(string deckName, string leaderCard, List<string> cards)
        {
            List<string> used = cards.Where(card => !string.IsNullOrEmpty(card)).ToList();
            string other = used.FirstOrDefault(card => !labCards.Contains(card));
            if (other != null || used.Count > 12)
            {
                throw new GameLogicException(other != null ? "NOT_LAB_CARD " + other : "TOO_MANY_CARDS");
            }
            WriteSpecificDeck("Lab", deckName, leaderCard, cards);
        }

        // LabArena.Wait: into the match queue (the ranking arena's, the world's LabArena queue) with the written lab deck.
        public void WaitLabMatch()
        {
            ServerDocument.Row deck = Document.Find(SpecificDeckTypeId, "Lab");
            if (deck == null)
            {
                throw new GameLogicException("NO_LAB_DECK");
            }
            WaitQueue("LabArena", () => PvpUserInfo(deck));
        }

        private string labSeasonKey;
        private long labSeasonStart;
        private long labSeasonEnd;
        public readonly Dictionary<string, List<string[]>> LabSeasonRewards = new Dictionary<string, List<string[]>>();

        // The laboratory arena's season running from now until endTime (unix seconds), key "labArena:<n>"; the user's
        // record of an ended one is a SeasonRecordRow of its key (AddSeasonRecord). LabSeasonRewards: each tier's season
        // reward (the lab data's tier names), as the parcel keeps it.
        public void StartLabSeason(string seasonKey, long endTime)
        {
            labSeasonKey = seasonKey;
            labSeasonStart = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 1; // begun: LabArenaModule counts a season from the second after its start
            labSeasonEnd = endTime;
        }

        // LabArena.ReadSeasonInfo: the season (PVPSeason: Running until its end time, then Finishing) and its schedule.
        public JObject ReadLabSeasonInfo()
        {
            if (labSeasonKey == null)
            {
                return new JObject { ["lastSeason"] = null, ["schedule"] = null };
            }
            string phase = DateTimeOffset.UtcNow.ToUnixTimeSeconds() < labSeasonEnd ? "Running" : "Finishing";
            var season = new JObject { ["seasonKey"] = labSeasonKey, ["phase"] = phase, ["scheduleId"] = 1, ["startTime"] = labSeasonStart, ["endTime"] = labSeasonEnd };
            return new JObject { ["lastSeason"] = season, ["schedule"] = new JObject { ["scheduleId"] = 1, ["startTime"] = labSeasonStart, ["endTime"] = labSeasonEnd } };
        }

        private ServerDocument.Row LastLabSeasonRecord()
        {
            return Document.Table(SeasonRecordTypeId).LastOrDefault(r => r.Key.StartsWith("labArena:") && r.Key != labSeasonKey);
        }

        // LabArena.ReadRewardInfo: the user's record of the last ended lab season, its rank there (among the world's users,
        // first without a world) and whether its reward is still to receive.
        public JObject ReadLabRewardInfo()
        {
            return SeasonRewardInfo(LastLabSeasonRecord());
        }

        // LabArena.ReceiveReward: once per ended lab season, the reward of the tier reached (money) goes to the user.
        public void ReceiveLabReward()
        {
            ReceiveSeasonReward(LastLabSeasonRecord(), LabSeasonRewards);
        }

        // The lab tiers as the lab data (PVPMainRuleLaboratoryData) gives them, lowest first: RangeMin, WinBasicscore, LoseBasicScore.
        public readonly List<EliminationTier> LabTiers = new List<EliminationTier>();

        // The competition arena's tiers as CompetitiveArenaData gives them, lowest first: RangeMin, WinBasicscore, LoseBasicScore.
        // Their names are PVPTierData's IsCompetitiveArena tiers, which the "rankingPVP" record reaches (the client's IsCompetitionArena).
        public readonly List<EliminationTier> CompetitionTiers = new List<EliminationTier>();

        // LabArena.FinishDuel ("labArena", LabTiers), RankingArena.FinishDuel ("rankingPVP", CompetitionTiers): the matched
        // duel's result (the room's duel's winner, else the finish record's IsWin) in the running season's record of the arena,
        // begun in the first tier: the tier's win score added or its lose score taken (not below 0), and the tier is the one
        // the score reached. NOT_IN_DUEL without a matched duel of the arena.
        public int FinishArenaDuel(string arena, List<EliminationTier> tiers, JObject finishRecord)
        {
            bool isWin = FinishedDuelWin(finishRecord);
            if (!rankedMatches.Remove(arena))
            {
                throw new GameLogicException("NOT_IN_DUEL");
            }
            if (SeasonRecord(arena) == null)
            {
                AddSeasonRecord(arena, tiers[0].Name, 0, 0, 0);
            }
            ServerDocument.Row record = SeasonRecord(arena);
            object[] f = (object[])record.Fields.Clone();
            EliminationTier tier = tiers.Find(t => t.Name == (string)f[7]);
            int score = Math.Max(0, (int)f[8] + (isWin ? tier.WinScore : -Math.Abs(tier.LoseScore)));
            f[1] = (int)f[1] + 1;
            f[isWin ? 2 : 3] = (int)f[isWin ? 2 : 3] + 1;
            f[6] = isWin;
            f[7] = tiers.FindLast(t => t.ScoreMinRange <= score).Name;
            f[8] = score;
            Document.Update(record, f);
            SetPVPRoomName(null);
            return isWin ? 0 : 1;
        }

        public const int TitleTypeId = 2100000180;

        // A title the user owns (TitleRow: the key only).
        public void AddTitle(string titleName)
        {
            Document.Add(TitleTypeId, titleName);
        }

        // Account.SetTitle: the account row's title (field 14) becomes one the user owns, or none (null).
        public void SetTitle(string titleName)
        {
            if (titleName != null && Document.Find(TitleTypeId, titleName) == null)
            {
                throw new GameLogicException("NOT_OWNED_TITLE " + titleName);
            }
            ServerDocument.Row account = Document.Find(AccountTypeId, "");
            var fields = (object[])account.Fields.Clone();
            fields[14] = titleName;
            Document.Update(account, fields);
        }

        // Login.SetProfileImage: the account row's profileImage (field 7), the leader card's name of the user's deck.
        public void SetProfileImage(string profileImage)
        {
            if (string.IsNullOrEmpty(profileImage))
            {
                throw new GameLogicException("INVALID_PROFILE_IMAGE");
            }
            ServerDocument.Row account = Document.Find(AccountTypeId, "");
            var fields = (object[])account.Fields.Clone();
            fields[7] = profileImage;
            Document.Update(account, fields);
        }

        // Login.ReadEventNews: the event news the server holds (EventNewsItem JSON; times in seconds, AvailableDayOfWeeks
        // as DayOfWeeks bits, 127 every day); the client shows those running today.
        public readonly JArray EventNews = new JArray();

        public void AddEventNews(string linkTarget, long startTime, long? endTime, int availableDayOfWeeks)
        {
            EventNews.Add(new JObject { ["Title"] = linkTarget, ["Content"] = "", ["LinkTarget"] = linkTarget, ["StartTime"] = startTime, ["EndTime"] = endTime,
                ["ImageUrl"] = null, ["DisplayOrder"] = EventNews.Count, ["AvailableDayOfWeeks"] = availableDayOfWeeks });
        }

        private readonly Dictionary<string, List<string[]>> coupons = new Dictionary<string, List<string[]>>();
        private readonly HashSet<string> usedCoupons = new HashSet<string>();

        // A coupon code and the money it gives (["money", moneyType, amount] rows).
        public void AddCoupon(string coupon, List<string[]> reward)
        {
            coupons[coupon] = reward;
        }

        // Account.ReceiveTenCouponItem: with the sign-in's token, a known coupon gives its money once; errors as
        // "COUPON:<reason>", the reason the client's Text/CouponError/<reason> translates.
        public void ReceiveCoupon(string toyToken, string coupon)
        {
            if (string.IsNullOrEmpty(toyToken))
            {
                throw new GameLogicException("COUPON:INVALID_TOKEN");
            }
            if (!coupons.ContainsKey(coupon))
            {
                throw new GameLogicException("COUPON:NOT_FOUND");
            }
            if (!usedCoupons.Add(coupon))
            {
                throw new GameLogicException("COUPON:ALREADY_USED");
            }
            GiveMoney(coupons[coupon]);
        }

        private int extraExpMax;
        private List<string[]> extraExpReward;

        // The exp gathered past the top level (ProgressRewardRow "ExtraExp": progress, lastReward), what earns a reward
        // (the client's CommonConstants "ExtraExp") and the reward (money rows).
        public void SetExtraExp(int progress, int max, List<string[]> reward)
        {
            extraExpMax = max;
            extraExpReward = reward;
            Document.Add(ProgressRewardTypeId, "ExtraExp", progress, 0);
        }

        // Account.ReceiveExtraExpReward: once the progress reaches max, max is taken from it, lastReward counts one more and
        // the reward is given (returned as the answer's parcel); else NOT_ENOUGH_EXTRA_EXP, so a reward is not taken twice.
        public List<string[]> ReceiveExtraExpReward()
        {
            ServerDocument.Row row = Document.Find(ProgressRewardTypeId, "ExtraExp");
            if (row == null || extraExpMax <= 0 || (int)row.Fields[0] < extraExpMax)
            {
                throw new GameLogicException("NOT_ENOUGH_EXTRA_EXP");
            }
            Document.Update(row, (int)row.Fields[0] - extraExpMax, (int)row.Fields[1] + 1);
            GiveMoney(extraExpReward);
            return extraExpReward;
        }

        // Stage tickets and the max-level grind (Stage.UseInstantTicket, Card.GrindMaxLevel).
        private readonly Dictionary<string, string[]> maxLevelGrinds = new Dictionary<string, string[]>();

        // Stage.UseInstantTicket: a stage of its kind cleared with all three objectives (its StageHistoryRow's stars, as the
        // stage popup's instant button asks) is cleared count times without playing: count InstantCompleteTickets are
        // taken (free first, then cash) and the stage's repeat reward is given count times, each with its STAGE_REWARD receipt.
        public void UseInstantTicket(string stageType, string stageId, int count)
        {
            List<string> ids;
            ServerDocument.Row history = Document.Find(StageHistoryTypeId, stageId);
            if (count < 1 || !stageIds.TryGetValue(stageType, out ids) || !ids.Contains(stageId) || history == null
                || !(bool)history.Fields[0] || !(bool)history.Fields[1] || !(bool)history.Fields[2])
            {
                throw new GameLogicException("STAGE_NOT_CLEARED " + stageType + " " + stageId);
            }
            ConsumeMoney("InstantCompleteTicket", count);
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            for (int i = 0; i < count; i++)
            {
                GiveStageReward(stageId, false, "stageId", now);
            }
        }

        // A card's max level (the last level of the game's level-up table for its rarity) and what grinding one extra
        // copy of it at that level gives: its rarity's particle and MaxLevelExtraParticleExchange (CardRarityData).
        public void SetCardMaxLevelGrind(string cardName, int maxLevel, string particle, int perCopy)
        {
            maxLevelGrinds[cardName] = new[] { maxLevel.ToString(), particle, perCopy.ToString() };
        }

        // Card.GrindMaxLevel: the card must be at its max level and have count (1 or more) extra copies, which are taken;
        // count times the particles come in, with a GRIND_REWARD receipt as Card.GrindReworked gives it.
        public void GrindMaxLevelCard(string cardName, int count)
        {
            ServerDocument.Row card = Document.Find(CardTypeId, cardName);
            string[] grind;
            if (card == null || !maxLevelGrinds.TryGetValue(cardName, out grind) || (int)card.Fields[0] < int.Parse(grind[0]))
            {
                throw new GameLogicException("NOT_MAX_LEVEL_CARD " + cardName);
            }
            if (count < 1 || (int)card.Fields[1] < count)
            {
                throw new GameLogicException("NOT_ENOUGH_CARD " + cardName);
            }
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Document.Update(card, card.Fields[0], (int)card.Fields[1] - count, card.Fields[2], now);
            var parcel = new List<string[]> { new[] { "money", grind[1], (int.Parse(grind[2]) * count).ToString() } };
            GiveMoney(parcel);
            AddRewardReceipt("GRIND_REWARD", parcel, now);
        }

        public const int TrialTypeId = 2100000135;
        public const int BlitzTrialTypeId = 2100000186;
        public const int InfinityTypeId = 2100000178;
        private readonly Dictionary<int, string> trialOpponents = new Dictionary<int, string>();

        // The opponents a trial's reset deals (TrialTypeId or BlitzTrialTypeId): a JSON list of TrialOpponent (userName,
        // level, deck as DeckInfo JSON), as the server picks them from its players.
        public void SetTrialOpponents(int typeId, string opponentDecks)
        {
            trialOpponents[typeId] = opponentDecks;
        }

        // Stage.ResetTrial / Stage.ResetBlitzTrial: once a trial day (002's BorderTrial: 06:00 in the account's time zone,
        // the stand-in's accounts in UTC) the trial's row (TrialRow / BlitzTrialRow: resetDate, opponentDecks) gets the
        // day and new opponents; the trial's progress (the "operation" StageRow's maxFinished, the blitz trial's
        // "blitzTrial") starts over.
        public void ResetTrial(int typeId, string stageType)
        {
            ServerDocument.Row trial = Document.Find(typeId, "");
            int today = ShopToday();
            if (trial != null && (int)trial.Fields[0] == today)
            {
                throw new GameLogicException("ALREADY_RESET_TODAY " + typeId);
            }
            if (trial == null)
            {
                Document.Add(typeId, "", today, trialOpponents[typeId]);
            }
            else
            {
                Document.Update(trial, today, trialOpponents[typeId]);
            }
            ResetStageProgress(stageType);
        }

        // Stage.ResetInfinity: the infinity tower starts over: with useTicket an InfinityEntranceTicket is taken (free first,
        // then cash; none is refused), the InfinityRow (date_deprecated, isPlaying, isFinished, chapter0Played,
        // chapter1Played, totalTurn, skipped) is a fresh one of the trial day and the "infinity" StageRow's maxFinished goes.
        public void ResetInfinity(bool useTicket)
        {
            if (useTicket && Money("InfinityEntranceTicket") == 0 && infinityTicketPrice > 0)
            {
                ConsumeMoney("Gem", infinityTicketPrice);
            }
            else if (useTicket)
            {
                ConsumeMoney("InfinityEntranceTicket", 1);
            }
            ServerDocument.Row infinity = Document.Find(InfinityTypeId, "");
            object[] fresh = { ShopToday(), false, false, false, false, 0, false };
            if (infinity == null)
            {
                Document.Add(InfinityTypeId, "", fresh);
            }
            else
            {
                Document.Update(infinity, fresh);
            }
            ResetStageProgress("infinity");
        }

        private void ResetStageProgress(string stageType)
        {
            ServerDocument.Row stage = stageType == null ? null : Document.Find(StageTypeId, stageType);
            if (stage != null)
            {
                Document.Update(stage, stage.Fields[0], stage.Fields[1], null, stage.Fields[3], DateTimeOffset.UtcNow.ToUnixTimeSeconds(), stage.Fields[5]);
            }
        }

        // The ranked duels' finish (RankingPVP.FinishDuel: records "rankingPVP", BlitzPVP.FinishDuel: "blitzPVP"), on the
        // arena's tiers as the game's PVPTierData/BlitzTierData give them, lowest first (SetRankedTiers). A tier holds
        // ScoreMax points (the result screen's gauge fills Index * ScoreMax + tierScore): a win gives one, and StreakBonus
        // more after a win (the result's win streak); a loss takes LoseScore. Past ScoreMax the next tier is reached with
        // the rest, below 0 the previous one; the first tier stops at 0, the last at ScoreMax.
        public class RankedTier
        {
            public string Name;
            public int ScoreMax;
            public int LoseScore;
            public int StreakBonus;
        }

        private readonly Dictionary<string, List<RankedTier>> rankedTiers = new Dictionary<string, List<RankedTier>>();
        private readonly HashSet<string> rankedMatches = new HashSet<string>();

        public void SetRankedTiers(string arena, List<RankedTier> tiers)
        {
            rankedTiers[arena] = tiers;
        }

        // A started ranked match (StartAI): the one a finish ends. The room shows the player's record before it (PVPUserRecord).
        private void StartRankedMatch(string arena, JObject player)
        {
            rankedMatches.Add(arena);
            ServerDocument.Row record = SeasonRecord(arena);
            player["record"] = record == null ? null : SeasonRecordJson(record);
        }

        // FinishDuel: the started match's result (the room's duel's winner, else the finish record's IsWin) counted in the running season's record, begun
        // in the first tier; without a started match NOT_IN_DUEL, without a record while the room's duel runs DUEL_NOT_FINISHED
        // (after a concede the client's duel, not ended, sends none).
        // Answers the server's result (PVPResult: Win 0, Lose 1).
        public int FinishRankedDuel(string arena, JObject finishRecord)
        {
            bool isWin = FinishedDuelWin(finishRecord);
            if (!rankedMatches.Remove(arena))
            {
                throw new GameLogicException("NOT_IN_DUEL");
            }
            List<RankedTier> tiers = rankedTiers[arena];
            if (SeasonRecord(arena) == null)
            {
                AddSeasonRecord(arena, tiers[0].Name, 0, 0, 0);
            }
            ServerDocument.Row record = SeasonRecord(arena);
            object[] f = (object[])record.Fields.Clone();
            int index = tiers.FindIndex(t => t.Name == (string)f[7]);
            int score = (int)f[8] + (isWin ? 1 + ((bool)f[6] ? tiers[index].StreakBonus : 0) : -Math.Abs(tiers[index].LoseScore));
            for (; score >= tiers[index].ScoreMax && index + 1 < tiers.Count; index++)
            {
                score -= tiers[index].ScoreMax;
            }
            for (; score < 0 && index > 0; index--)
            {
                score += tiers[index - 1].ScoreMax;
            }
            f[1] = (int)f[1] + 1;
            f[isWin ? 2 : 3] = (int)f[isWin ? 2 : 3] + 1;
            f[6] = isWin;
            f[7] = tiers[index].Name;
            f[8] = Math.Max(0, Math.Min(score, tiers[index].ScoreMax));
            Document.Update(record, f);
            SetPVPRoomName(null);
            return isWin ? 0 : 1;
        }

        // A finished duel's result for the user: the room's duel's winner, else the finish record's IsWin; neither while
        // the room's duel runs: DUEL_NOT_FINISHED (the ranked, arena and instant finishes).
        public bool FinishedDuelWin(JObject finishRecord)
        {
            return duelRoom?.IsWinner(this) ?? finishRecord?.Value<bool>("IsWin") ?? throw new GameLogicException("DUEL_NOT_FINISHED");
        }

        // The PvP room the user plays in: a started AI ranked match's (StartRankingAI) room and serialized duel; AccountRow's
        // pvpRoomName names it while the duel runs (the login's isInPVP) until the match is finished or conceded.
        // PVPRoom.GetPVPRoomBasicInfo answers the last room (the finish after a concede reads its duel type), ResumeDuel the
        // running one with its duel as far as the room has run it; Concede ends its duel by the
        // rules' concede (its executions told to the room's members; the client's FinishDuel then counts the loss) and counts
        // an AI or matched ranked match's concede in the arena's record. No room: NOT_IN_PVP_ROOM; not running or its duel ended: ALREADY_FINISHED.
        private JObject pvpRoom;

        // the room's duel (DuelRoom), shared by the room's members; none: NOT_IN_PVP_ROOM
        private DuelRoom duelRoom;

        public DuelRoom PVPDuelRoom()
        {
            return duelRoom ?? throw new GameLogicException("NOT_IN_PVP_ROOM");
        }

        private void EnterPVPRoom(JObject started, DuelRoom duelRoom = null)
        {
            if (duelRoom == null)
            {
                started["serializedDuel"] = DuelRoom.NewDuel(started.Value<string>("serializedDuel"), (JObject)started["roomInfo"]);
            }
            pvpRoom = (JObject)started.DeepClone();
            this.duelRoom = duelRoom ?? new DuelRoom(started.Value<string>("serializedDuel"), this);
            SetPVPRoomName(started["roomInfo"].Value<string>("duelType") + ":" + UserId);
        }

        private void SetPVPRoomName(string name)
        {
            ServerDocument.Row account = Document.Find(AccountTypeId, "");
            object[] f = (object[])account.Fields.Clone();
            f[5] = name;
            Document.Update(account, f);
        }

        public JObject PVPRoom(bool running)
        {
            if (pvpRoom == null || running && Document.Find(AccountTypeId, "").Fields[5] == null)
            {
                throw new GameLogicException(pvpRoom == null ? "NOT_IN_PVP_ROOM" : "ALREADY_FINISHED");
            }
            JObject room = running ? (JObject)pvpRoom.DeepClone() : new JObject { ["roomInfo"] = pvpRoom["roomInfo"].DeepClone() };
            if (running && duelRoom != null)
            {
                room["serializedDuel"] = duelRoom.Duel.Serialize(); // the room's duel as far as it has run
            }
            return room;
        }

        // (an elimination or infinity room, Elimination.Start's or Infinity.Start's, has no PvP room record: its duel alone)
        public void ConcedePVPRoom(Router caller)
        {
            EvtaRel.Duel.DuelType played = PVPDuelRoom().Duel.DuelType;
            string type = played == EvtaRel.Duel.DuelType.Elimination || played == EvtaRel.Duel.DuelType.Infinity ? null : PVPRoom(true)["roomInfo"].Value<string>("duelType");
            if (duelRoom.Duel.IsDuelEnd)
            {
                throw new GameLogicException("ALREADY_FINISHED");
            }
            duelRoom.Concede(caller, this);
            if (type != "RankingAI" && type != "BlitzAI" && type != "Ranking")
            {
                return;
            }
            string arena = type == "BlitzAI" ? "blitzPVP" : "rankingPVP";
            if (SeasonRecord(arena) == null)
            {
                AddSeasonRecord(arena, rankedTiers[arena][0].Name, 0, 0, 0);
            }
            ServerDocument.Row record = SeasonRecord(arena);
            object[] f = (object[])record.Fields.Clone();
            f[4] = (int)f[4] + 1;
            Document.Update(record, f);
        }

        // FriendPVP.InviteDuel: to a friend who is online, one invitation at a time, with one of the inviter's decks; the
        // friend is told (InboxType.FriendPVP: ["invited", duelType, inviter's id, name, portraitId, duelRank]; the
        // stand-in keeps no portrait id, profileImage being a card name, and gives the level as the rank).
        public void InviteDuel(long targetUserId, int deckIndex)
        {
            UserState target = World?.Users.Values.FirstOrDefault(u => u.UserId == targetUserId);
            if (target == null || Document.Find(FriendTypeId, targetUserId.ToString()) == null)
            {
                throw new GameLogicException("NOT_FRIEND");
            }
            if (!World.IsOnline(target))
            {
                throw new GameLogicException("TARGET_NOT_ONLINE");
            }
            if (World.DuelInvitations.ContainsKey(this))
            {
                throw new GameLogicException("INVITER_INVITING_OTHER_USER");
            }
            Deck(deckIndex);
            World.DuelInvitations[this] = new KeyValuePair<UserState, int>(target, deckIndex);
            ServerDocument.Row account = Document.Find(AccountTypeId, "");
            World.PushInbox(target, 1, new JArray { "invited", "Friend", UserId, (string)account.Fields[2], 0, (int)account.Fields[6] });
        }

        // FriendPVP.AcceptDuel: the inviter's invitation to this user becomes the room (PVPRoomInfo, duelType Friend): the
        // inviter (player A, with the deck invited with) and this user (player B, with deckIndex); both get it with the duel
        // (["accepted", room, serializedDuel]).
        public void AcceptDuel(long inviterUserId, int deckIndex)
        {
            UserState inviter = DuelInviter(inviterUserId);
            JObject me = PvpUserInfo(deckIndex);
            var room = new JObject { ["duelType"] = "Friend", ["playerA"] = inviter.PvpUserInfo(World.DuelInvitations[inviter].Value), ["playerB"] = me, ["randomSeed"] = new Random().Next(), ["endSN"] = 0 };
            World.DuelInvitations.Remove(inviter);
            string duel = DuelRoom.NewDuel(World.PvpDuel, room);
            var msg = new JArray { "accepted", room, duel };
            var started = new JObject { ["roomInfo"] = room, ["serializedDuel"] = duel };
            var duelRoom = new DuelRoom(duel, inviter, this);
            inviter.EnterPVPRoom(started, duelRoom);
            EnterPVPRoom(started, duelRoom);
            World.PushInbox(inviter, 1, msg);
            World.PushInbox(this, 1, msg);
        }

        // FriendPVP.RejectDuel: the invitation ends and the inviter is told (["rejected", this user's id]).
        public void RejectDuel(long inviterUserId)
        {
            UserState inviter = DuelInviter(inviterUserId);
            World.DuelInvitations.Remove(inviter);
            World.PushInbox(inviter, 1, new JArray { "rejected", UserId });
        }

        // FriendPVP.CancelInvitation: this user's invitation ends and the invited user is told (["canceled"]).
        public void CancelDuelInvitation()
        {
            KeyValuePair<UserState, int> invitation;
            if (World == null || !World.DuelInvitations.TryGetValue(this, out invitation))
            {
                throw new GameLogicException("NO_INVITATION");
            }
            World.DuelInvitations.Remove(this);
            World.PushInbox(invitation.Key, 1, new JArray { "canceled" });
        }

        // the user whose open invitation is to this user
        private UserState DuelInviter(long inviterUserId)
        {
            UserState inviter = World?.DuelInvitations.Keys.FirstOrDefault(u => u.UserId == inviterUserId);
            if (inviter == null || World.DuelInvitations[inviter].Key != this)
            {
                throw new GameLogicException("NO_INVITATION");
            }
            return inviter;
        }

        // PVPUserInfo of this user with the deck of deckIndex (DeckInfo's DeckName, LeaderCard, Cards), as Infinity.Start's.
        private JObject PvpUserInfo(int deckIndex)
        {
            return PvpUserInfo(Deck(deckIndex));
        }

        // with a deck row (a DeckRow, or the lab's SpecificDeckRow, whose cards the user need not own: at level 1, as DeckModule reads them)
        private JObject PvpUserInfo(ServerDocument.Row deck)
        {
            var cards = new JArray();
            foreach (string card in JsonConvert.DeserializeObject<List<string>>((string)deck.Fields[2]).FindAll(c => c != null))
            {
                cards.Add(new JObject { ["CardName"] = card, ["Level"] = (int?)Document.Find(CardTypeId, card)?.Fields[0] ?? 1 });
            }
            var deckInfo = new JObject { ["DeckName"] = (string)deck.Fields[0], ["LeaderCard"] = (string)deck.Fields[1], ["Cards"] = cards };
            ServerDocument.Row account = Document.Find(AccountTypeId, "");
            return new JObject { ["userId"] = UserId, ["userName"] = (string)account.Fields[2], ["userLevel"] = (int)Document.Find(LevelAndExpTypeId, "").Fields[0], ["deckInfo"] = deckInfo };
        }

        // InstantPVP.Wait: with one of the user's decks, into the queue; with a user waiting already, the two are matched
        // and both told (InboxType.PVPMatch: ["found"]).
        public void WaitInstantPVP(int deckIndex)
        {
            WaitMatch("Instant", PvpUserInfo(deckIndex));
        }

        // A wait in the world's queue of a room type (Instant, Ranking: RankingPVP/RankingArena.Wait, LabArena), as the player given.
        private void WaitMatch(string duelType, JObject player)
        {
            if (World.Waiting.Values.Any(w => w.Key == this) || InstantMatch() != null)
            {
                throw new GameLogicException("ALREADY_IN_QUEUE");
            }
            KeyValuePair<UserState, JObject> other;
            if (!World.Waiting.TryGetValue(duelType, out other))
            {
                World.Waiting[duelType] = new KeyValuePair<UserState, JObject>(this, player);
                return;
            }
            World.Waiting.Remove(duelType);
            World.InstantMatches.Add(new World.InstantMatch { DuelType = duelType, Users = new[] { other.Key, this }, Players = new[] { other.Value, player } });
            World.PushInbox(other.Key, 2, new JArray { "found" });
            World.PushInbox(this, 2, new JArray { "found" });
        }

        // InstantPVP.Confirm (and the ranked and lab queues' Confirm): of a match found; once both confirmed, the room (the
        // queue's duelType, the first waiting player A) goes to both with the duel (["start", room, serializedDuel]); a
        // ranked or lab room is the players' match, which its FinishDuel counts.
        public void ConfirmInstantPVP()
        {
            World.InstantMatch match = InstantMatch();
            if (match == null)
            {
                throw new GameLogicException(World.Waiting.Values.Any(w => w.Key == this) ? "NOT_MATCHED" : "NOT_IN_QUEUE");
            }
            match.Confirmed[Array.IndexOf(match.Users, this)] = true;
            if (match.Confirmed[0] && match.Confirmed[1])
            {
                World.InstantMatches.Remove(match);
                for (int i = 0; i < 2 && match.DuelType != "Instant"; i++)
                {
                    match.Users[i].inRankingQueue = false;
                    match.Users[i].StartRankedMatch(match.DuelType == "LabArena" ? "labArena" : "rankingPVP", match.Players[i]);
                }
                var room = new JObject { ["duelType"] = match.DuelType, ["playerA"] = match.Players[0], ["playerB"] = match.Players[1], ["randomSeed"] = new Random().Next(), ["endSN"] = 0 };
                string duel = DuelRoom.NewDuel(World.PvpDuel, room);
                var started = new JObject { ["roomInfo"] = room, ["serializedDuel"] = duel };
                var duelRoom = new DuelRoom(duel, match.Users);
                foreach (UserState user in match.Users)
                {
                    user.EnterPVPRoom(started, duelRoom);
                    World.PushInbox(user, 2, new JArray { "start", room, duel });
                }
            }
        }

        // InstantPVP.Cancel: out of the queue, or out of a match found, whose other user is told (["opponent_canceled"]).
        public void CancelInstantPVP()
        {
            World.InstantMatch match = InstantMatch();
            string waiting = World.Waiting.FirstOrDefault(w => w.Value.Key == this).Key;
            if (waiting != null)
            {
                World.Waiting.Remove(waiting);
            }
            else if (match != null)
            {
                World.InstantMatches.Remove(match);
                World.PushInbox(match.Users[1 - Array.IndexOf(match.Users, this)], 2, new JArray { "opponent_canceled" });
            }
            else
            {
                throw new GameLogicException("NOT_IN_QUEUE");
            }
        }

        private World.InstantMatch InstantMatch()
        {
            return World.InstantMatches.FirstOrDefault(m => m.Users.Contains(this));
        }

        // Account.SetTutorialProgress: the account row's tutorialProgress (field 11), the cleared menu tutorial keys as the
        // client joins them ("key,key,"), replaced whole.
        public void SetTutorialProgress(string newProgress)
        {
            ServerDocument.Row account = Document.Find(AccountTypeId, "");
            var fields = (object[])account.Fields.Clone();
            fields[11] = newProgress;
            Document.Update(account, fields);
        }

        private Tuple<string, string, List<string>> initialDeck;

        // The deck a new user gets (Anonymous.NewUser), as the client's InitialDeckData row marked InitialDeck names it:
        // its name, leader and cards, a name listed n times coming as n copies.
        public void SetInitialDeck(string deckName, string leaderCard, List<string> cards)
        {
            initialDeck = Tuple.Create(deckName, leaderCard, cards);
        }

        private void GiveInitialDeck()
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (IGrouping<string, string> copies in initialDeck.Item3.Where(card => !string.IsNullOrEmpty(card)).GroupBy(card => card))
            {
                GiveCard(copies.Key, copies.Count(), now);
            }
            AddDeck(initialDeck.Item1, initialDeck.Item2, initialDeck.Item3);
        }

        private int infinityTicketPrice;

        // The infinity screen's ticket purchase popup (no call of its own: its buy button restarts the tower with a ticket):
        // a Stage.ResetInfinity with useTicket and no ticket left buys one at this Gem price (the client's CommonConstants
        // InfinityEntranceTicketPrice); unset, it is refused.
        public void SetInfinityTicketPrice(int gems)
        {
            infinityTicketPrice = gems;
        }

        // Stage.ReadInfinityRanking: the users (the world's, or this one) who ever finished an infinity stage (the "infinity"
        // StageRow's lifetimeMaxFinished, the ranker's floor), the highest floor first, then the fewest turns (the
        // InfinityRow's totalTurn): a rule chosen here. As RankingArena.ReadRanking: the top 100, this user's and the five
        // above and below it, this user's friends, a user cache for each (InfinityRanker has no deck here).
        public JObject ReadInfinityRanking()
        {
            Func<UserState, string> floor = u => (string)u.Document.Find(StageTypeId, "infinity")?.Fields[5];
            Func<UserState, int> turns = u => (int?)u.Document.Find(InfinityTypeId, "")?.Fields[5] ?? 0;
            List<UserState> ranking = (World == null ? new[] { this } : World.Users.Values.AsEnumerable()).Where(u => floor(u) != null)
                .OrderByDescending(u => int.Parse(floor(u))).ThenBy(turns).ThenBy(u => u.UserId).ToList();
            return RankingPage(ranking, u => new JObject
            {
                ["rank"] = ranking.IndexOf(u) + 1, ["userId"] = u.UserId, ["userName"] = new JValue(u.Document.Find(AccountTypeId, "").Fields[2]),
                ["totalTurn"] = turns(u), ["floor"] = int.Parse(floor(u)), ["deck"] = null
            });
        }

        public const int ChallengeSeasonRecordTypeId = 2100000131;

        // The user's challenge (advanced arena) record of a season (ChallengeSeasonRecordRow, key rankingName = the season's
        // key; fields count, win, lose, concede, recentMatchUserIds, tier, tierScore, rewarded, finalRank, lastDate,
        // winningStreak, highestWinningStreak, promoteRewardTier): the client takes its latest record's season as the one
        // running until the server ranks it (finalRank, left null here). No Challenge call but FinishDuel is in the protocol.
        public void AddChallengeRecord(string rankingName, string tier, int tierScore)
        {
            Document.Add(ChallengeSeasonRecordTypeId, rankingName, 0, 0, 0, 0, "[]", tier, tierScore, false, null, DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 0, 0, null);
        }

        // Friend.CancelInviteFriend (status "inviting": a sent request) and Friend.RejectFriend ("invited": a received
        // one): the request is taken from both users.
        public void DropFriendRequest(string userName, string status)
        {
            UserState other = OtherUser(userName);
            ServerDocument.Row request = Document.Find(FriendRequestTypeId, other.UserId.ToString());
            if (request == null || (string)request.Fields[0] != status)
            {
                throw new GameLogicException("NO_FRIEND_REQUEST " + userName);
            }
            Document.Delete(request);
            other.Document.Delete(other.Document.Find(FriendRequestTypeId, UserId.ToString()));
        }

        // Friend.DeleteFriend: the friendship ends on both sides.
        public void DeleteFriend(string userName)
        {
            UserState other = OtherUser(userName);
            ServerDocument.Row friend = Document.Find(FriendTypeId, other.UserId.ToString());
            if (friend == null)
            {
                throw new GameLogicException("NOT_FRIEND " + userName);
            }
            Document.Delete(friend);
            other.Document.Delete(other.Document.Find(FriendTypeId, UserId.ToString()));
        }

        // TestingCard.SetLevel (the test menu's card level buttons): an owned card's level is set, its copies kept.
        public void SetCardLevel(string cardName, int level)
        {
            ServerDocument.Row card = Document.Find(CardTypeId, cardName);
            if (card == null)
            {
                throw new GameLogicException("NOT_OWNED_CARD " + cardName);
            }
            Document.Update(card, level, card.Fields[1], card.Fields[2], DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }

        // The game's titles (the client's Data/TitleData names), which Testing.AddAllTitle (the test menu's "Get All
        // Title") gives: those the user does not own yet.
        public readonly List<string> GameTitles = new List<string>();

        public void AddAllTitles()
        {
            foreach (string titleName in GameTitles.FindAll(t => Document.Find(TitleTypeId, t) == null))
            {
                AddTitle(titleName);
            }
        }

        // FriendPVP.FinishDuel/InstantPVP.FinishDuel (and a concede there): the friend or instant room this user plays in
        // ends; nothing is counted. No room: NOT_IN_PVP_ROOM; not running: ALREADY_FINISHED.
        public void FinishPVPRoom()
        {
            PVPRoom(true);
            SetPVPRoomName(null);
        }

        // Friend.Sync: the UserCacheItems (by user id) of the users this user's Friend and FriendRequest rows name.
        public JObject FriendCaches()
        {
            var users = World == null ? new List<UserState>() : World.Users.Values.Where(u => Document.Find(FriendTypeId, u.UserId.ToString()) != null
                || Document.Find(FriendRequestTypeId, u.UserId.ToString()) != null).ToList();
            return GuildCaches(users);
        }

        // Friend.GetOnlineFriendList: the friends who are online (OnlineFriend: userId, status "PVP" while their account
        // names a PvP room, else null).
        public JArray OnlineFriends()
        {
            var friends = World == null ? new List<UserState>() : World.Users.Values.Where(u => Document.Find(FriendTypeId, u.UserId.ToString()) != null && World.IsOnline(u)).ToList();
            return new JArray(friends.Select(u => new JObject { ["userId"] = u.UserId, ["status"] = u.Document.Find(AccountTypeId, "").Fields[5] == null ? null : "PVP" }));
        }

        // LabArena.ReadRanking/ReadTopRanking: the running lab season's ranking, as the ranking arena's, of the users'
        // "labArena" records (the running season's; an ended one's key is "labArena:<n>"): the world's users, or this user
        // alone without a world. NOT_IN_SEASON outside the lab season.
        private List<UserState> RunningLabRanking()
        {
            if (labSeasonKey == null || DateTimeOffset.UtcNow.ToUnixTimeSeconds() >= labSeasonEnd)
            {
                throw new GameLogicException("NOT_IN_SEASON");
            }
            return World != null ? World.Ranking("labArena") : new List<UserState> { this }.Where(u => u.SeasonRecord("labArena") != null).ToList();
        }

        public JObject ReadLabRanking()
        {
            List<UserState> ranking = RunningLabRanking();
            return RankingPage(ranking, u => Ranker(ranking, u, "labArena"));
        }

        public JObject ReadLabTopRanking(int from)
        {
            return TopRankingPage(RunningLabRanking(), from, "labArena");
        }

        // A personal chest key (a shop price's money type) and what the keys the user lacks are bought with at Shop.Buy,
        // as 002's Data/RandomBoxPersonalChestKeyData gives them (ExchangeMoneyType, ExchangeRate) and its chest key
        // purchase popup charges them: the keys held are used first, each missing one costs the rate in that money.
        private readonly Dictionary<string, KeyValuePair<string, int>> chestKeyExchanges = new Dictionary<string, KeyValuePair<string, int>>();

        public void SetChestKeyExchange(string keyMoneyType, string exchangeMoneyType, int exchangeRate)
        {
            chestKeyExchanges[keyMoneyType] = new KeyValuePair<string, int>(exchangeMoneyType, exchangeRate);
        }

        // The keys a price lacks that its exchange money pays for (0 for other money); too little of that money is refused.
        private int ChestKeysToExchange(string moneyType, int price)
        {
            KeyValuePair<string, int> exchange;
            int missing = Math.Max(0, price - Money(moneyType));
            if (missing == 0 || !chestKeyExchanges.TryGetValue(moneyType, out exchange))
            {
                return 0;
            }
            if (Money(exchange.Key) < missing * exchange.Value)
            {
                throw new GameLogicException("NOT_ENOUGH_MONEY " + exchange.Key);
            }
            return missing;
        }

        private void ExchangeChestKeys(string moneyType, int count)
        {
            if (count > 0)
            {
                ConsumeMoney(chestKeyExchanges[moneyType].Key, count * chestKeyExchanges[moneyType].Value);
                AddMoney(moneyType, count);
            }
        }

        // A random box (a card pack: a shop parcel's ["randomBox", key, n] row): each opening draws cardsPerOpen cards at
        // random by their weights, which never run out (unlike a card box); the cards come as ["card", name, "1", key]
        // rows, the random box's name last as 002's MailParser reads it (RandomName). Contents set with AddRandomBox.
        private readonly Dictionary<string, KeyValuePair<Dictionary<string, int>, int>> randomBoxes = new Dictionary<string, KeyValuePair<Dictionary<string, int>, int>>();

        public void AddRandomBox(string randomBoxKey, Dictionary<string, int> cardWeights, int cardsPerOpen)
        {
            randomBoxes[randomBoxKey] = new KeyValuePair<Dictionary<string, int>, int>(new Dictionary<string, int>(cardWeights), cardsPerOpen);
        }

        private List<string[]> OpenRandomBox(string randomBoxKey, int count)
        {
            KeyValuePair<Dictionary<string, int>, int> box;
            if (!randomBoxes.TryGetValue(randomBoxKey, out box))
            {
                throw new GameLogicException("NO_RANDOM_BOX " + randomBoxKey);
            }
            var cards = new List<string[]>();
            for (int i = 0; i < count * box.Value; i++)
            {
                int at = cardBoxRandom.Next(box.Key.Values.Sum());
                cards.Add(new[] { "card", box.Key.Keys.First(name => (at -= box.Key[name]) < 0), "1", randomBoxKey });
            }
            return cards;
        }

        // Mail parcel rows other than cards and money, as 002's MailParser reads them: ["leader", name] (a LeaderRow),
        // ["title", name] (a TitleRow), ["cashGem", n] and ["cashGold", n] (paid Gem and Gold), ["exp", n] (the account's
        // exp, as Testing.AddExp); a ["randomBox", key, n] row is opened into its cards (OpenRandomBox) first.
        private static readonly string[] MailParcelKinds = { "leader", "title", "cashGem", "cashGold", "exp", "randomBox" };

        private void GiveMailParcel(string[] item)
        {
            switch (item[0])
            {
                case "leader":
                    if (Document.Find(LeaderTypeId, item[1]) == null)
                    {
                        AddLeader(item[1]);
                    }
                    break;
                case "title":
                    if (Document.Find(TitleTypeId, item[1]) == null)
                    {
                        AddTitle(item[1]);
                    }
                    break;
                case "cashGem":
                case "cashGold":
                    string moneyType = item[0].Substring(4);
                    ServerDocument.Row money = Document.Find(MoneyTypeId, moneyType);
                    SetMoney(moneyType, money == null ? 0 : (int)money.Fields[0], (money == null ? 0 : (int)money.Fields[1]) + int.Parse(item[1]));
                    break;
                case "exp":
                    AddExp(int.Parse(item[1]));
                    break;
            }
        }

        private readonly Dictionary<string, string[]> levelUpParticles = new Dictionary<string, string[]>();

        // The card rarity's particle and how many of it pay for one copy short of a level-up's cost (CardRarityData's
        // ParticleName, RatioOfExtraToParticle), as the client's level-up popup offers them: Card.LevelUp takes them (free).
        public void SetCardLevelUpParticles(string cardName, string particle, int perCopy)
        {
            levelUpParticles[cardName] = new[] { particle, perCopy.ToString() };
        }

        // The test menu's daily mission and arena buttons (Testing.AddDailyMissionObjectiveCount, ResetDailyMission,
        // IncreaseRankingPVPWin/Lose, ClearRankingPVPRecord, SetRankingPVPTier): the mission's progress goes up to its limit,
        // or every mission starts again unrewarded; the running season's record (SeasonRecordRow, "rankingPVP" or the
        // blitz arena's "blitzPVP") counts a won or lost match, is cleared, or takes the tier and score given.
        public void AddDailyMissionProgress(string missionName, int count)
        {
            ServerDocument.Row mission = Document.Find(DailyMissionTypeId, missionName);
            if (mission == null)
            {
                throw new GameLogicException("MISSION_NOT_FOUND " + missionName);
            }
            Document.Update(mission, mission.Fields[0], Math.Min((int)mission.Fields[1] + count, (int)mission.Fields[2]), mission.Fields[2], mission.Fields[3], DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }

        public void ResetDailyMissions()
        {
            foreach (ServerDocument.Row mission in Document.Table(DailyMissionTypeId).ToArray())
            {
                Document.Update(mission, mission.Fields[0], 0, mission.Fields[2], null, null);
            }
        }

        public void ChangeSeasonRecord(string rankingName, int? won, string tier = null, int? tierScore = null)
        {
            ServerDocument.Row record = SeasonRecord(rankingName);
            if (record == null)
            {
                throw new GameLogicException("NO_SEASON_RECORD " + rankingName);
            }
            object[] fields = (object[])record.Fields.Clone();
            if (won == null && tier == null)
            {
                fields[1] = fields[2] = fields[3] = fields[4] = 0;
            }
            else if (won != null)
            {
                fields[1] = (int)fields[1] + 1;
                fields[won == 1 ? 2 : 3] = (int)fields[won == 1 ? 2 : 3] + 1;
                fields[6] = won == 1;
            }
            else
            {
                fields[7] = tier;
                fields[8] = tierScore;
            }
            Document.Update(record, fields);
        }

        // Infinity.Finish: the run of a known infinity stage ends: the InfinityRow (date_deprecated, isPlaying, isFinished,
        // chapter0Played, chapter1Played, totalTurn, skipped) is no longer playing and is finished; the run's reward
        // (SetStageRewards under "infinity", its first list) is given with a receipt naming stageType "infinity" (what 002's
        // MailModule.PopInfinityRewards reads; the result screen takes the last one as the run's play reward).
        public void FinishInfinity(string stageId)
        {
            if (!infinityStages.ContainsKey(stageId))
            {
                throw new GameLogicException("NO_INFINITY_STAGE " + stageId);
            }
            ServerDocument.Row infinity = Document.Find(InfinityTypeId, "");
            if (infinity != null)
            {
                Document.Update(infinity, infinity.Fields[0], false, true, infinity.Fields[3], infinity.Fields[4], infinity.Fields[5], infinity.Fields[6]);
            }
            GiveStageReward("infinity", true, "stageType", DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }

        private string infinityStageId;

        // Infinity.Start: the stage's room, whose duel the server runs (DuelRoom); the run's InfinityRow is playing (a first
        // run, without one, gets it), so that once finished the next run takes a ticket (Stage.ResetInfinity).
        public JObject PlayInfinity(string stageId, int deckIndex)
        {
            JObject started = StartInfinity(stageId, deckIndex);
            infinityStageId = stageId;
            duelRoom = new DuelRoom(started.Value<string>("serializedDuel"), this);
            ServerDocument.Row infinity = Document.Find(InfinityTypeId, "");
            if (infinity == null)
            {
                Document.Add(InfinityTypeId, "", ShopToday(), true, false, false, false, 0, false);
            }
            else
            {
                Document.Update(infinity, infinity.Fields[0], true, infinity.Fields[2], infinity.Fields[3], infinity.Fields[4], infinity.Fields[5], infinity.Fields[6]);
            }
            return started;
        }

        // Infinity.NextWave (after a won wave) and Infinity.Skip (InfinityDuelModule's skip): the run goes on to the stage
        // after the one played, with the deck of deckIndex; Skip names it (nextStageId). Without a run NOT_IN_INFINITY.
        public JObject NextInfinityWave(int deckIndex)
        {
            if (infinityStageId == null)
            {
                throw new GameLogicException("NOT_IN_INFINITY");
            }
            string next = (int.Parse(infinityStageId) + 1).ToString();
            JObject started = PlayInfinity(next, deckIndex);
            started["nextStageId"] = next;
            return started;
        }

        // The test menu's attendance buttons. Testing.ResetAttendance: today's attendance is undone (each AttendanceRewardRow's
        // date, the day last received, goes), with all the sheets start over too (no column received, the complete reward not
        // taken). Testing.AddAttendance: each sheet moves count columns on.
        public void ResetAttendance(bool all)
        {
            foreach (ServerDocument.Row row in Document.Table(AttendanceRewardTypeId))
            {
                Document.Update(row, row.Fields[0], 0, all ? 0 : row.Fields[2], all ? false : row.Fields[3], row.Fields[4]);
            }
        }

        public void AddAttendance(int count)
        {
            foreach (ServerDocument.Row row in Document.Table(AttendanceRewardTypeId))
            {
                Document.Update(row, row.Fields[0], row.Fields[1], (int)row.Fields[2] + count, row.Fields[3], row.Fields[4]);
            }
        }

        // The test menu's shop buttons. Testing.ForceRefreshShop: every shop is re-rolled for the shop day, no price taken,
        // its day's refreshes not counted. Testing.ClearShopPurchaseRecord: the item is for sale again as many times as it
        // was added with.
        public void ForceRefreshShop()
        {
            foreach (ServerDocument.Row shop in Document.Table(ShopTypeId))
            {
                Reroll(shop, ShopToday(), (int)shop.Fields[4]);
            }
        }

        public void ClearShopPurchaseRecord(string itemName)
        {
            ServerDocument.Row item = Document.Find(ShopItemTypeId, itemName);
            int count;
            if (item == null || !shopItemCounts.TryGetValue(itemName, out count))
            {
                throw new GameLogicException("NO_SHOP_ITEM " + itemName);
            }
            Document.Update(item, item.Fields[0], item.Fields[1], count, item.Fields[3]);
        }

        // The test menu's stage buttons. Testing.ForceResetTrial: the trial is reset (Stage.ResetTrial's) even when it was
        // today. Testing.ResetEventStage: a held event stage's record starts over (no clear today nor in all, not playing).
        public void ForceResetTrial()
        {
            ServerDocument.Row trial = Document.Find(TrialTypeId, "");
            if (trial != null)
            {
                Document.Update(trial, -1, trial.Fields[1]);
            }
            ResetTrial(TrialTypeId, "operation");
        }

        public void ResetEventStage(string stageId)
        {
            ServerDocument.Row record = Document.Find(EventStageRecordTypeId, stageId);
            if (record != null) // the menu resets every stage of the game's data: those the user never played have no record
            {
                Document.Update(record, AttendanceToday(), 0, record.Fields[2], null, 0);
            }
        }

        // The test menu's event quest buttons. Testing.AddQuestObjectiveCount: the quest's objective row (the stand-in keeps
        // one a quest) makes count more progress, up to its limit. Testing.ResetEventQuest: every quest and quest group starts
        // over (no progress, not rewarded).
        public void AddQuestObjectiveCount(string questName, int count)
        {
            ServerDocument.Row objective = Document.Find(QuestTypeId, "Mission." + questName + ".0");
            if (objective == null)
            {
                throw new GameLogicException("INVALID_QUEST " + questName);
            }
            Document.Update(objective, Math.Min((int)objective.Fields[0] + count, (int)objective.Fields[1]), objective.Fields[1], objective.Fields[2], DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        }

        public void ResetEventQuests()
        {
            foreach (ServerDocument.Row row in Document.Table(QuestTypeId))
            {
                Document.Update(row, row.Key.StartsWith("Mission.") ? 0 : row.Fields[0], row.Fields[1], false, null);
            }
        }

        // The game's leaders (the client's leader data names), which Testing.AddAllLeader (the test menu's "Add All Leader")
        // gives: those the user does not have yet.
        public readonly List<string> GameLeaders = new List<string>();

        public void AddAllLeaders()
        {
            foreach (string leaderName in GameLeaders.FindAll(l => Document.Find(LeaderTypeId, l) == null))
            {
                AddLeader(leaderName);
            }
        }

        // The test menu's arena buttons. Testing.IncreaseRankingArenaWin: the ranking arena's running season ("rankingPVP")
        // counts a win; Testing.ResetRecentMatch: its recent opponents are forgotten. Testing.SetChallengeScore: the challenge's
        // running season record (the latest) gets the score; Testing.SetChallengeDailyWinCount: today's challenge wins
        // (ChallengeDailyStorageRow: date, the day turning at 01:00 UTC as BorderChallengePenalty, and challengeWinCount).
        public const int ChallengeDailyStorageTypeId = 2100000145;

        public void ResetRecentMatch()
        {
            ServerDocument.Row record = SeasonRecord("rankingPVP");
            if (record == null)
            {
                throw new GameLogicException("NO_SEASON_RECORD rankingPVP");
            }
            object[] fields = (object[])record.Fields.Clone();
            fields[5] = "[]";
            Document.Update(record, fields);
        }

        public void SetChallengeScore(int score)
        {
            ServerDocument.Row record = Document.Table(ChallengeSeasonRecordTypeId).OrderBy(r => r.RowId).LastOrDefault();
            if (record == null)
            {
                throw new GameLogicException("NO_CHALLENGE_RECORD");
            }
            object[] fields = (object[])record.Fields.Clone();
            fields[6] = score;
            Document.Update(record, fields);
        }

        public void SetChallengeDailyWinCount(int winCount)
        {
            int today = (int)Math.Floor((DateTime.UtcNow - new DateTime(1970, 1, 1) - TimeSpan.FromHours(1)).TotalDays);
            ServerDocument.Row storage = Document.Find(ChallengeDailyStorageTypeId, "");
            if (storage == null)
            {
                Document.Add(ChallengeDailyStorageTypeId, "", today, winCount);
            }
            else
            {
                Document.Update(storage, today, winCount);
            }
        }

        // The test menu's guild buttons, on the user's guild. Testing.EnforceSetGuildLevelAndExp: its level and exp.
        // Testing.AddGuildExp: the exp comes in; each time it reaches the level's required exp (World.GuildRequiredExps) that
        // exp is spent and the level goes up. Testing.ForceDummyUserJoinGuild: count new users of the world join it as
        // members. Testing.ForceRemoveCardRequest: the user's card request is gone (its chat item no longer valid), so a new
        // one may be made at once.
        public void SetGuildLevelAndExp(int level, int exp)
        {
            World.Guild guild = MemberGuild();
            guild.Level = level;
            guild.Exp = exp;
        }

        public void AddGuildExp(int exp)
        {
            World.Guild guild = MemberGuild();
            guild.Exp += exp;
            int required;
            while (World.GuildRequiredExps.TryGetValue(guild.Level, out required) && guild.Exp >= required)
            {
                guild.Exp -= required;
                guild.Level++;
            }
        }

        public void ForceDummyUsersJoinGuild(int count)
        {
            World.Guild guild = MemberGuild();
            for (int i = 0; i < count; i++)
            {
                long userId = World.Users.Values.Select(u => u.UserId).Concat(new[] { UserId }).Max() + 1;
                var dummy = new UserState(userId, "dummy_" + userId, 1, World);
                guild.Members.Add(dummy);
                dummy.SetGuild(guild.Account, true);
            }
            ++guild.MemberVersion;
        }

        // Testing.SetDailyCardDonationCount: the cards the user donated today (GuildDailyStorageRow: date, the day turning at
        // 06:00 local time as BorderGuild, and cardDonationCount).
        public const int GuildDailyStorageTypeId = 2100000128;

        public void SetDailyCardDonationCount(int count)
        {
            MemberGuild();
            ServerDocument.Row storage = Document.Find(GuildDailyStorageTypeId, "");
            if (storage == null)
            {
                Document.Add(GuildDailyStorageTypeId, "", AttendanceToday(), count);
            }
            else
            {
                Document.Update(storage, AttendanceToday(), count);
            }
        }

        public void ForceRemoveCardRequest()
        {
            World.Guild guild = MemberGuild();
            ServerDocument.Row request = Document.Find(CardRequestTypeId, "");
            if (request != null)
            {
                Document.Delete(request);
            }
            foreach (JObject item in World.Chat(guild).FindAll(i => i.Value<string>("Type") == "card_request" && i.Value<long>("UserId") == UserId && i.Value<bool>("Valid")))
            {
                item["Valid"] = false;
                World.NotifyChat(guild, item.Value<long>("Index"), true, this);
            }
        }
    }
}
