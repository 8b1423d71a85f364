/*
 * Defines plain data carriers for the protocol layer: tier rows for elimination mode, cached user
 * profiles, event news, purchase restore results, rankers for infinity, PVP, challenge and
 * elimination modes, PVP room and season state, and guild and friend status. Each type only holds
 * public fields and has one constructor that copies every argument into the field of the same
 * name, with no validation, defaults or derived values. Types nest by reference: PVPRoomInfo holds
 * two PVPUserInfo, each holding a PVPUserRecord, and several rankers carry a DeckInfo. No method
 * here calls another, so all shaping of the data happens in the code that builds or reads these
 * objects.
 */
using EvtaRel;
using Newtonsoft.Json;
using DrasaBex;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV.Protocol
{
    public class EliminationTierData
    {
        /// <summary>
        /// The two range fields are stored as given: nothing here checks that ScoreMinRange is at
        /// most ScoreMaxRange, or that the ranges of rows with different Index values do not
        /// overlap.
        /// </summary>
        public string Name; // string: 티어 이름
        public string Category; // string: 카테고리
        public int Index; // int: 순서
        public int ScoreMinRange; // int: 점수 범위
        public int ScoreMaxRange; // int: 점수 범위
        /// <summary>
        /// WinScore, LoseScore and ResetScore are kept raw, so whether LoseScore arrives positive
        /// or negative is up to the code that applies it.
        /// </summary>
        public int WinScore; // int: 승리 점수
        public int LoseScore; // int: 패배 점수
        public int ResetScore; // int: 재설정 점수
        /// <summary>
        /// The constructor passes a null reward name through unchanged, so each reader of the three
        /// reward fields must handle null before looking up an item.
        /// </summary>
        public string PromoteRewardName; // string?: 승급 보상 아이템 코드
        public string DailyRewardName; // string?: 일일 보상 아이템 코드
        public string SeasonRewardName; // string?: 시즌 보상 아이템 코드

        public EliminationTierData(
        string Name, // string: 티어 이름
        string Category, // string: 카테고리
        int Index, // int: 순서
        int ScoreMinRange, // int: 점수 범위
        int ScoreMaxRange, // int: 점수 범위
        int WinScore, // int: 승리 점수
        int LoseScore, // int: 패배 점수
        int ResetScore, // int: 재설정 점수
        string PromoteRewardName, // string?: 승급 보상 아이템 코드
        string DailyRewardName, // string?: 일일 보상 아이템 코드
        string SeasonRewardName // string?: 시즌 보상 아이템 코드
)
        {
            // Parameters share the field names, so each assignment needs this. to reach the field;
            // without it the parameter would be assigned to itself and the field would keep its
            // default, null or 0.
            this.Name = Name;
            this.Category = Category;
            this.Index = Index;
            this.ScoreMinRange = ScoreMinRange;
            this.ScoreMaxRange = ScoreMaxRange;
            this.WinScore = WinScore;
            this.LoseScore = LoseScore;
            this.ResetScore = ResetScore;
            this.PromoteRewardName = PromoteRewardName;
            this.DailyRewardName = DailyRewardName;
            this.SeasonRewardName = SeasonRewardName;
        }
    }
    public class VersionInfo
    {
        /// <summary>
        /// No comparison is defined here, so ordering two versions means comparing major first and
        /// minor second as ints: 1.10 is newer than 1.9 because 10 &gt; 9, although "1.10" sorts
        /// before "1.9" as text.
        /// </summary>
        public int major;
        public int minor;

        public VersionInfo(int major, int minor)
        {
            this.major = major;
            this.minor = minor;
        }
    }

    public class UserCacheItem
    {
        public long userId;
        public string accountId;
        public string userName;
        public string country;
        public int level;
        public string guildAccount;
        public string guildName;
        /// <summary>
        /// guildLevel is nullable while isInGuild is a separate flag, and the constructor does not
        /// keep them consistent, so isInGuild false can arrive together with a guild name or level.
        /// </summary>
        public int? guildLevel;
        public bool isInGuild;
        public string profileImage;
        public string title;

        public UserCacheItem(long userId, string accountId, string userName, string country, int level, string guildAccount, string guildName, int? guildLevel, bool isInGuild, string profileImage, string title)
        {
            this.userId = userId;
            this.accountId = accountId;
            this.userName = userName;
            this.country = country;
            this.level = level;
            this.guildAccount = guildAccount;
            this.guildName = guildName;
            this.guildLevel = guildLevel;
            this.isInGuild = isInGuild;
            this.profileImage = profileImage;
            this.title = title;
        }
    }



    public class EventNewsItem
    {
        public string Title; // string
        public string Content; // string
        public string LinkTarget; // string
        /// <summary>
        /// StartTime is required but EndTime is nullable, so an item with no end stays open-ended;
        /// the constructor does not check that EndTime falls after StartTime.
        /// </summary>
        public Timestamp StartTime; // Timestamp
        public Timestamp? EndTime; // Timestamp?
        public string ImageUrl; // string
        public int DisplayOrder; // int 표시 우선순위
        public EvtaRel.DayOfWeeks AvailableDayOfWeeks; // DayOfWeeks 표시할 요일 조합

        public EventNewsItem(string Title, string Content, string LinkTarget, Timestamp StartTime, Timestamp? EndTime, string ImageUrl, int DisplayOrder, EvtaRel.DayOfWeeks AvailableDayOfWeeks)
        {
            this.Title = Title;
            this.Content = Content;
            this.LinkTarget = LinkTarget;
            this.StartTime = StartTime;
            this.EndTime = EndTime;
            this.ImageUrl = ImageUrl;
            this.DisplayOrder = DisplayOrder;
            this.AvailableDayOfWeeks = AvailableDayOfWeeks;
        }
    }

    /// <summary>
    /// Being a struct, each assignment or argument pass copies all six fields, so setting success
    /// on a copy leaves the original untouched; default(RestoreStatus) has every string null and
    /// success false.
    /// </summary>
    public struct RestoreStatus
    {
        public string orderId;
        public string stampToken;
        public string productId;
        public string payload;
        public string market;
        public bool success;

        public RestoreStatus(string orderId, string stampToken, string productId, string payload, string market, bool success)
        {
            this.orderId = orderId;
            this.stampToken = stampToken;
            this.productId = productId;
            this.payload = payload;
            this.market = market;
            this.success = success;
        }
    }



    public class InfinityRanker
    {
        public int rank;
        public long userId;
        public string userName;
        public int totalTurn;
        public int floor;
        public DeckInfo deck;

        public InfinityRanker(int rank, long userId, string userName, int totalTurn, int floor, DeckInfo deck)
        {
            this.rank = rank;
            this.userId = userId;
            this.userName = userName;
            this.totalTurn = totalTurn;
            this.floor = floor;
            this.deck = deck;
        }
    }



    public class TrialOpponent
    {
        public string userName;
        public int level;
        /// <summary>
        /// The deck here is a string, while the rankers and PVPUserInfo carry a DeckInfo, so the
        /// two forms cannot be swapped without a conversion.
        /// </summary>
        public string deck;

        public TrialOpponent(string userName, int level, string deck)
        {
            this.userName = userName;
            this.level = level;
            this.deck = deck;
        }
    }

    public class PVPUserRecord
    {
        public string rankingName;
        /// <summary>
        /// win, lose and concede are independent counters: nothing makes concede part of lose, so a
        /// rate such as 6 / (6 + 4) = 0.6 depends on which counters the reader chooses to add.
        /// </summary>
        public int win;
        public int lose;
        public int concede;
        /// <summary>
        /// Turning tier back into an enum value is a parse by name; Enum.Parse throws and
        /// Enum.TryParse returns false for a name the enum lacks.
        /// </summary>
        public string tier; // tier enum string name
        public int tierScore;

        public PVPUserRecord(string rankingName, int win, int lose, int concede, string tier, int tierScore)
        {
            this.rankingName = rankingName;
            this.win = win;
            this.lose = lose;
            this.concede = concede;
            this.tier = tier;
            this.tierScore = tierScore;
        }
    }

    public class PVPUserInfo
    {
        public long userId;
        public string userName;
        public int userLevel;
        public DeckInfo deckInfo;
        public PVPUserRecord record;

        public PVPUserInfo(long userId, string userName, int userLevel, DeckInfo deckInfo, PVPUserRecord record)
        {
            this.userId = userId;
            this.userName = userName;
            this.userLevel = userLevel;
            this.deckInfo = deckInfo;
            this.record = record;
        }
    }
    public class PVPRoomInfo
    {
        public DuelType duelType;
        /// <summary>
        /// playerA and playerB are stored as references, so editing either PVPUserInfo after the
        /// room is built also changes what the room holds.
        /// </summary>
        public PVPUserInfo playerA;
        public PVPUserInfo playerB;
        public int randomSeed;
        public int endSN;

        public PVPRoomInfo(DuelType duelType, PVPUserInfo playerA, PVPUserInfo playerB, int randomSeed, int endSN)
        {
            this.duelType = duelType;
            this.playerA = playerA;
            this.playerB = playerB;
            this.randomSeed = randomSeed;
            this.endSN = endSN;
        }
    }

    public class DuelCard
    {
        public CardName cardName;
        public int level;

        public DuelCard(CardName cardName, int level)
        {
            this.cardName = cardName;
            this.level = level;
        }
    }

    public class PVPRanker
    {
        /// <summary>
        /// rank and score are stored separately, and nothing here checks that a better rank goes
        /// with a higher score.
        /// </summary>
        public int rank;
        public long userId;
        public string userName;
        public DeckInfo deck;
        public string tier; // tier enum string name
        public int score;
        public int win;
        public int lose;

        public PVPRanker(int rank, long userId, string userName, DeckInfo deck, string tier, int score, int win, int lose)
        {
            this.rank = rank;
            this.userId = userId;
            this.userName = userName;
            this.deck = deck;
            this.tier = tier;
            this.score = score;
            this.win = win;
            this.lose = lose;
        }
    }

    public class PVPSeason
    {
        public string seasonKey;
        /// <summary>
        /// Only seasonKey and phase are always set; scheduleId, startTime and endTime may each be
        /// null, so readers must handle a phase with no schedule or times attached.
        /// </summary>
        public SeasonPhase phase;
        public long? scheduleId;
        public Timestamp? startTime;
        public Timestamp? endTime;

        public PVPSeason(string seasonKey, SeasonPhase phase, long? scheduleId, Timestamp? startTime, Timestamp? endTime)
        {
            this.seasonKey = seasonKey;
            this.phase = phase;
            this.scheduleId = scheduleId;
            this.startTime = startTime;
            this.endTime = endTime;
        }
    }

    public class OnlineFriend
    {
        public long userId;
        /// <summary>
        /// A friend entry can exist with no duel status: test HasValue before reading .Value, which
        /// throws InvalidOperationException when the value is empty.
        /// </summary>
        public DuelStatus? status;

        public OnlineFriend(long userId, DuelStatus? status)
        {
            this.userId = userId;
            this.status = status;
        }
    }

    public class GuildResponse
    {
        public GuildAccountRow info;
        public GuildLevelAndExpRow levelAndExp;
        /// <summary>
        /// users and requests hold the List references that were passed in, without copying, and
        /// may be null; userCount is kept apart from users.Count, so a list of 3 rows can arrive
        /// with userCount 5.
        /// </summary>
        public List<GuildMemberRow> users;
        public List<GuildJoinRequestRow> requests;
        public int userCount;

        public GuildResponse(GuildAccountRow info, GuildLevelAndExpRow levelAndExp, List<GuildMemberRow> users, List<GuildJoinRequestRow> requests, int userCount)
        {
            this.info = info;
            this.levelAndExp = levelAndExp;
            this.users = users;
            this.requests = requests;
            this.userCount = userCount;
        }
    }

    public class MemberStatus
    {
        public long userId;
        public bool isOnline;
        /// <summary>
        /// lastLogoutTime may be null, and nothing here ties it to isOnline.
        /// </summary>
        public Timestamp? lastLogoutTime;

        public MemberStatus(long userId, bool isOnline, Timestamp? lastLogoutTime)
        {
            this.userId = userId;
            this.isOnline = isOnline;
            this.lastLogoutTime = lastLogoutTime;
        }
    }


    // 카드 기부 History
    public class CardDonationHistoryItem
    {
        public string guildAccount;
        public long chatId;
        /// <summary>
        /// count and expireTime are stored raw, so a zero or negative count, or an expireTime
        /// already in the past, is accepted as is.
        /// </summary>
        public int count;
        public Timestamp expireTime;

        public CardDonationHistoryItem(string guildAccount, long chatId, int count, Timestamp expireTime)
        {
            this.guildAccount = guildAccount;
            this.chatId = chatId;
            this.count = count;
            this.expireTime = expireTime;
        }
    }

    /// <summary>
    /// Has the same eight fields as EliminationUserInfo, yet the two are separate types with no
    /// shared base, so neither can be assigned to the other, and a change to one's shape does not
    /// carry over to the other.
    /// </summary>
    public class ChallengeUserInfo
    {
        public long userId;
        public string userName;
        public int userLevel;
        public DeckInfo deck;
        public int score;
        public int rank;
        public int win;
        public string tier;

        public ChallengeUserInfo(long userId, string userName, int userLevel, DeckInfo deck, int score, int rank, int win, string tier)
        {
            this.userId = userId;
            this.userName = userName;
            this.userLevel = userLevel;
            this.deck = deck;
            this.score = score;
            this.rank = rank;
            this.win = win;
            this.tier = tier;
        }
    }

    public class EliminationUserInfo
    {
        public long userId;
        public string userName;
        public int userLevel;
        public DeckInfo deck;
        public int score;
        public int rank;
        public int win;
        /// <summary>
        /// tier is a free string rather than a reference to an EliminationTierData row, so matching
        /// it to a row can only be done by string comparison.
        /// </summary>
        public string tier;

        public EliminationUserInfo(long userId, string userName, int userLevel, DeckInfo deck, int score, int rank, int win, string tier)
        {
            this.userId = userId;
            this.userName = userName;
            this.userLevel = userLevel;
            this.deck = deck;
            this.score = score;
            this.rank = rank;
            this.win = win;
            this.tier = tier;
        }
    }
}
