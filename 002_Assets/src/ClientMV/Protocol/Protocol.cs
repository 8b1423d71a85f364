/*
 * Maps each row class of the client's data tables to a fixed integer type id and back, and defines
 * the Arg/Ret message pairs for the Anonymous_ calls. DatabaseMetadata answers three kinds of
 * lookup from one set of pairs: row type to id (generic or by System.Type), id to System.Type, and
 * id to a new empty row. It keeps no instance state, so any instance gives the same answers. The
 * pairs are written out four times, in the TypeId<T> static constructor and in the three lookup
 * methods, and a row type is only fully known when all four list it with the same id. Each message
 * wrapper nests an Arg and a Ret, both IJsonMessage, whose constructors copy every parameter into
 * a public field of the same name and then assert that the required reference fields are not null.
 */
using System;
using System.Collections.Generic;

using DrasaBex;

namespace ClientMV.Protocol
{
// ==================================================
//
// TableMetadata
//
// ==================================================

internal class DatabaseMetadata : IDatabaseMetadata
{
    /// <summary>
    /// Generic static holder: each closed type such as TypeId&lt;DeckRow&gt; has its own Value
    /// field, so GetTypeId&lt;T&gt; reads the id as a plain static field with no branching or
    /// dictionary lookup once the static constructor has run.
    /// </summary>
    private static class TypeId<T> where T : IRow
    {
        /// <summary>
        /// Id for T. An int static field starts at 0, so a row type that the constructor below
        /// never assigns reads as 0.
        /// </summary>
        public static readonly int Value;
        /// <summary>
        /// Runs once per closed TypeId&lt;T&gt;, and assigns the Value of every listed row type at
        /// once rather than only its own T. For example, the first use of TypeId&lt;DeckRow&gt;
        /// also sets TypeId&lt;DeckRow&gt;.Value to 2100000113 along with every other entry.
        /// </summary>
        static TypeId()
        {
            // Each id here must match the id given for the same row in GetTypeId(Type),
            // GetType(int) and CreateRow(int); if they differ, the generic and runtime lookups
            // disagree and a round trip from type to id and back returns a different type.
            TypeId<ClientMV.Protocol.AccountRow>.Value = 2100000001;
            TypeId<ClientMV.Protocol.LoginTimeRow>.Value = 2100000008;
            TypeId<ClientMV.Protocol.LevelAndExpRow>.Value = 2100000004;
            TypeId<ClientMV.Protocol.MoneyRow>.Value = 2100000007;
            TypeId<ClientMV.Protocol.CardRow>.Value = 2100000107;
            TypeId<ClientMV.Protocol.CardReworkRow>.Value = 2100000118;
            TypeId<ClientMV.Protocol.TitleRow>.Value = 2100000180;
            TypeId<ClientMV.Protocol.LeaderRow>.Value = 2100000115;
            TypeId<ClientMV.Protocol.LastPlayDeckRow>.Value = 2100000183;
            TypeId<ClientMV.Protocol.DeckRow>.Value = 2100000113;
            TypeId<ClientMV.Protocol.DeckStructureRow>.Value = 2100000114;
            TypeId<ClientMV.Protocol.StageRow>.Value = 2100000104;
            TypeId<ClientMV.Protocol.TrialRow>.Value = 2100000135;
            TypeId<ClientMV.Protocol.ShopRow>.Value = 2100000112;
            TypeId<ClientMV.Protocol.ShopItemRow>.Value = 2100000149;
            TypeId<ClientMV.Protocol.FriendRequestRow>.Value = 2100000105;
            TypeId<ClientMV.Protocol.FriendRow>.Value = 2100000106;
            TypeId<ClientMV.Protocol.SeasonRecordRow>.Value = 2100000116;
            TypeId<ClientMV.Protocol.BoosterTicketRow>.Value = 2100000122;
            TypeId<ClientMV.Protocol.CardRequestRow>.Value = 2100000123;
            TypeId<ClientMV.Protocol.CardRequestDateRow>.Value = 2100000162;
            TypeId<ClientMV.Protocol.MailRow>.Value = 2100000117;
            TypeId<ClientMV.Protocol.ReceiptRow>.Value = 2100000160;
            TypeId<ClientMV.Protocol.GuildDailyStorageRow>.Value = 2100000128;
            TypeId<ClientMV.Protocol.ChallengeDailyStorageRow>.Value = 2100000145;
            TypeId<ClientMV.Protocol.DailyMissionRow>.Value = 2100000129;
            TypeId<ClientMV.Protocol.ChallengeRow>.Value = 2100000130;
            TypeId<ClientMV.Protocol.ChallengeSeasonRecordRow>.Value = 2100000131;
            TypeId<ClientMV.Protocol.AttendanceRewardRow>.Value = 2100000132;
            TypeId<ClientMV.Protocol.StageHistoryRow>.Value = 2100000136;
            TypeId<ClientMV.Protocol.PlayerPrefsRow>.Value = 2100000143;
            TypeId<ClientMV.Protocol.ProgressRewardRow>.Value = 2100000147;
            TypeId<ClientMV.Protocol.SeenCardRow>.Value = 2100000152;
            TypeId<ClientMV.Protocol.AchievementRecordRow>.Value = 2100000154;
            TypeId<ClientMV.Protocol.QuestRow>.Value = 2100000155;
            TypeId<ClientMV.Protocol.PlayingEventStageRow>.Value = 2100000157;
            TypeId<ClientMV.Protocol.EventStageRecordRow>.Value = 2100000156;
            TypeId<ClientMV.Protocol.CouponHistoryRow>.Value = 2100000169;
            TypeId<ClientMV.Protocol.EventFlagRow>.Value = 2100000171;
            TypeId<ClientMV.Protocol.DailyRewardRow>.Value = 2100000163;
            TypeId<ClientMV.Protocol.CardDonationHistoryRow>.Value = 2100000173;
            TypeId<ClientMV.Protocol.LastPlayTimeRow>.Value = 2100000174;
            TypeId<ClientMV.Protocol.CardBoxRow>.Value = 2100000175;
            TypeId<ClientMV.Protocol.SpecificDeckRow>.Value = 2100000176;
            TypeId<ClientMV.Protocol.InfinityRow>.Value = 2100000178;
            TypeId<ClientMV.Protocol.EntranceTicketDateRow>.Value = 2100000179;
            TypeId<ClientMV.Protocol.DuelDropRewardRow>.Value = 2100000182;
            TypeId<ClientMV.Protocol.EliminationRow>.Value = 2100000185;
            TypeId<ClientMV.Protocol.EliminationSeasonRecordRow>.Value = 2100000184;
            TypeId<ClientMV.Protocol.BlitzTrialRow>.Value = 2100000186;
            TypeId<ClientMV.Protocol.GuildAccountRow>.Value = 2100000108;
            TypeId<ClientMV.Protocol.GuildLevelAndExpRow>.Value = 2100000161;
            TypeId<ClientMV.Protocol.GuildMemberRow>.Value = 2100000109;
            TypeId<ClientMV.Protocol.GuildJoinRequestRow>.Value = 2100000110;
            TypeId<ClientMV.Protocol.GuildChatRow>.Value = 2100000158;
            TypeId<ClientMV.Protocol.SeasonInfoRow>.Value = 2100000127;
            TypeId<ClientMV.Protocol.ScheduleRow>.Value = 2100000124;
            TypeId<ClientMV.Protocol.SeasonRow>.Value = 2100000125;
        }
    }

    /// <summary>
    /// Holds no fields; all answers come from the static holder and the switch statements below, so
    /// constructing more than one instance changes nothing.
    /// </summary>
    public DatabaseMetadata()
    {
    }

    /// <summary>
    /// Generic lookup that reads the precomputed static field. Unlike GetTypeId(Type), it does not
    /// throw for an IRow type left out of the list but returns that field's default 0.
    /// </summary>
    public int GetTypeId<T>() where T : IRow
    {
        return TypeId<T>.Value;
    }

    /// <summary>
    /// Runtime lookup by System.Type, tested in order against each row class with exact type
    /// equality, so a subclass of a listed row does not match its base. For example,
    /// typeof(CardRow) fails the first four tests and returns 2100000107 on the fifth.
    /// </summary>
    public int GetTypeId(System.Type type)
    {
        if (type == typeof(ClientMV.Protocol.AccountRow))        return 2100000001;
        if (type == typeof(ClientMV.Protocol.LoginTimeRow))        return 2100000008;
        if (type == typeof(ClientMV.Protocol.LevelAndExpRow))        return 2100000004;
        if (type == typeof(ClientMV.Protocol.MoneyRow))        return 2100000007;
        if (type == typeof(ClientMV.Protocol.CardRow))        return 2100000107;
        if (type == typeof(ClientMV.Protocol.CardReworkRow))        return 2100000118;
        if (type == typeof(ClientMV.Protocol.TitleRow))        return 2100000180;
        if (type == typeof(ClientMV.Protocol.LeaderRow))        return 2100000115;
        if (type == typeof(ClientMV.Protocol.LastPlayDeckRow))        return 2100000183;
        if (type == typeof(ClientMV.Protocol.DeckRow))        return 2100000113;
        if (type == typeof(ClientMV.Protocol.DeckStructureRow))        return 2100000114;
        if (type == typeof(ClientMV.Protocol.StageRow))        return 2100000104;
        if (type == typeof(ClientMV.Protocol.TrialRow))        return 2100000135;
        if (type == typeof(ClientMV.Protocol.ShopRow))        return 2100000112;
        if (type == typeof(ClientMV.Protocol.ShopItemRow))        return 2100000149;
        if (type == typeof(ClientMV.Protocol.FriendRequestRow))        return 2100000105;
        if (type == typeof(ClientMV.Protocol.FriendRow))        return 2100000106;
        if (type == typeof(ClientMV.Protocol.SeasonRecordRow))        return 2100000116;
        if (type == typeof(ClientMV.Protocol.BoosterTicketRow))        return 2100000122;
        if (type == typeof(ClientMV.Protocol.CardRequestRow))        return 2100000123;
        if (type == typeof(ClientMV.Protocol.CardRequestDateRow))        return 2100000162;
        if (type == typeof(ClientMV.Protocol.MailRow))        return 2100000117;
        if (type == typeof(ClientMV.Protocol.ReceiptRow))        return 2100000160;
        if (type == typeof(ClientMV.Protocol.GuildDailyStorageRow))        return 2100000128;
        if (type == typeof(ClientMV.Protocol.ChallengeDailyStorageRow))        return 2100000145;
        if (type == typeof(ClientMV.Protocol.DailyMissionRow))        return 2100000129;
        if (type == typeof(ClientMV.Protocol.ChallengeRow))        return 2100000130;
        if (type == typeof(ClientMV.Protocol.ChallengeSeasonRecordRow))        return 2100000131;
        if (type == typeof(ClientMV.Protocol.AttendanceRewardRow))        return 2100000132;
        if (type == typeof(ClientMV.Protocol.StageHistoryRow))        return 2100000136;
        if (type == typeof(ClientMV.Protocol.PlayerPrefsRow))        return 2100000143;
        if (type == typeof(ClientMV.Protocol.ProgressRewardRow))        return 2100000147;
        if (type == typeof(ClientMV.Protocol.SeenCardRow))        return 2100000152;
        if (type == typeof(ClientMV.Protocol.AchievementRecordRow))        return 2100000154;
        if (type == typeof(ClientMV.Protocol.QuestRow))        return 2100000155;
        if (type == typeof(ClientMV.Protocol.PlayingEventStageRow))        return 2100000157;
        if (type == typeof(ClientMV.Protocol.EventStageRecordRow))        return 2100000156;
        if (type == typeof(ClientMV.Protocol.CouponHistoryRow))        return 2100000169;
        if (type == typeof(ClientMV.Protocol.EventFlagRow))        return 2100000171;
        if (type == typeof(ClientMV.Protocol.DailyRewardRow))        return 2100000163;
        if (type == typeof(ClientMV.Protocol.CardDonationHistoryRow))        return 2100000173;
        if (type == typeof(ClientMV.Protocol.LastPlayTimeRow))        return 2100000174;
        if (type == typeof(ClientMV.Protocol.CardBoxRow))        return 2100000175;
        if (type == typeof(ClientMV.Protocol.SpecificDeckRow))        return 2100000176;
        if (type == typeof(ClientMV.Protocol.InfinityRow))        return 2100000178;
        if (type == typeof(ClientMV.Protocol.EntranceTicketDateRow))        return 2100000179;
        if (type == typeof(ClientMV.Protocol.DuelDropRewardRow))        return 2100000182;
        if (type == typeof(ClientMV.Protocol.EliminationRow))        return 2100000185;
        if (type == typeof(ClientMV.Protocol.EliminationSeasonRecordRow))        return 2100000184;
        if (type == typeof(ClientMV.Protocol.BlitzTrialRow))        return 2100000186;
        if (type == typeof(ClientMV.Protocol.GuildAccountRow))        return 2100000108;
        if (type == typeof(ClientMV.Protocol.GuildLevelAndExpRow))        return 2100000161;
        if (type == typeof(ClientMV.Protocol.GuildMemberRow))        return 2100000109;
        if (type == typeof(ClientMV.Protocol.GuildJoinRequestRow))        return 2100000110;
        if (type == typeof(ClientMV.Protocol.GuildChatRow))        return 2100000158;
        if (type == typeof(ClientMV.Protocol.SeasonInfoRow))        return 2100000127;
        if (type == typeof(ClientMV.Protocol.ScheduleRow))        return 2100000124;
        if (type == typeof(ClientMV.Protocol.SeasonRow))        return 2100000125;

        // Reached for any type not listed, including a null argument, because null never equals a
        // typeof result; the type is appended to the exception message.
        throw new System.ArgumentException("테이블 타입이 아닙니다: " + type);
    }

    /// <summary>
    /// Reverse of GetTypeId(Type): returns the System.Type registered under typeId, so 2100000113
    /// gives typeof(DeckRow) and GetTypeId(typeof(DeckRow)) gives 2100000113 back.
    /// </summary>
    public System.Type GetType(int typeId)
    {
        // A switch over constants: the compiler rejects duplicate case labels, so two rows cannot
        // share an id here, while the if-chain in GetTypeId(Type) would silently keep the first
        // match for a repeated type.
        switch (typeId)
        {
            case 2100000001: return typeof(ClientMV.Protocol.AccountRow);
            case 2100000008: return typeof(ClientMV.Protocol.LoginTimeRow);
            case 2100000004: return typeof(ClientMV.Protocol.LevelAndExpRow);
            case 2100000007: return typeof(ClientMV.Protocol.MoneyRow);
            case 2100000107: return typeof(ClientMV.Protocol.CardRow);
            case 2100000118: return typeof(ClientMV.Protocol.CardReworkRow);
            case 2100000180: return typeof(ClientMV.Protocol.TitleRow);
            case 2100000115: return typeof(ClientMV.Protocol.LeaderRow);
            case 2100000183: return typeof(ClientMV.Protocol.LastPlayDeckRow);
            case 2100000113: return typeof(ClientMV.Protocol.DeckRow);
            case 2100000114: return typeof(ClientMV.Protocol.DeckStructureRow);
            case 2100000104: return typeof(ClientMV.Protocol.StageRow);
            case 2100000135: return typeof(ClientMV.Protocol.TrialRow);
            case 2100000112: return typeof(ClientMV.Protocol.ShopRow);
            case 2100000149: return typeof(ClientMV.Protocol.ShopItemRow);
            case 2100000105: return typeof(ClientMV.Protocol.FriendRequestRow);
            case 2100000106: return typeof(ClientMV.Protocol.FriendRow);
            case 2100000116: return typeof(ClientMV.Protocol.SeasonRecordRow);
            case 2100000122: return typeof(ClientMV.Protocol.BoosterTicketRow);
            case 2100000123: return typeof(ClientMV.Protocol.CardRequestRow);
            case 2100000162: return typeof(ClientMV.Protocol.CardRequestDateRow);
            case 2100000117: return typeof(ClientMV.Protocol.MailRow);
            case 2100000160: return typeof(ClientMV.Protocol.ReceiptRow);
            case 2100000128: return typeof(ClientMV.Protocol.GuildDailyStorageRow);
            case 2100000145: return typeof(ClientMV.Protocol.ChallengeDailyStorageRow);
            case 2100000129: return typeof(ClientMV.Protocol.DailyMissionRow);
            case 2100000130: return typeof(ClientMV.Protocol.ChallengeRow);
            case 2100000131: return typeof(ClientMV.Protocol.ChallengeSeasonRecordRow);
            case 2100000132: return typeof(ClientMV.Protocol.AttendanceRewardRow);
            case 2100000136: return typeof(ClientMV.Protocol.StageHistoryRow);
            case 2100000143: return typeof(ClientMV.Protocol.PlayerPrefsRow);
            case 2100000147: return typeof(ClientMV.Protocol.ProgressRewardRow);
            case 2100000152: return typeof(ClientMV.Protocol.SeenCardRow);
            case 2100000154: return typeof(ClientMV.Protocol.AchievementRecordRow);
            case 2100000155: return typeof(ClientMV.Protocol.QuestRow);
            case 2100000157: return typeof(ClientMV.Protocol.PlayingEventStageRow);
            case 2100000156: return typeof(ClientMV.Protocol.EventStageRecordRow);
            case 2100000169: return typeof(ClientMV.Protocol.CouponHistoryRow);
            case 2100000171: return typeof(ClientMV.Protocol.EventFlagRow);
            case 2100000163: return typeof(ClientMV.Protocol.DailyRewardRow);
            case 2100000173: return typeof(ClientMV.Protocol.CardDonationHistoryRow);
            case 2100000174: return typeof(ClientMV.Protocol.LastPlayTimeRow);
            case 2100000175: return typeof(ClientMV.Protocol.CardBoxRow);
            case 2100000176: return typeof(ClientMV.Protocol.SpecificDeckRow);
            case 2100000178: return typeof(ClientMV.Protocol.InfinityRow);
            case 2100000179: return typeof(ClientMV.Protocol.EntranceTicketDateRow);
            case 2100000182: return typeof(ClientMV.Protocol.DuelDropRewardRow);
            case 2100000185: return typeof(ClientMV.Protocol.EliminationRow);
            case 2100000184: return typeof(ClientMV.Protocol.EliminationSeasonRecordRow);
            case 2100000186: return typeof(ClientMV.Protocol.BlitzTrialRow);
            case 2100000108: return typeof(ClientMV.Protocol.GuildAccountRow);
            case 2100000161: return typeof(ClientMV.Protocol.GuildLevelAndExpRow);
            case 2100000109: return typeof(ClientMV.Protocol.GuildMemberRow);
            case 2100000110: return typeof(ClientMV.Protocol.GuildJoinRequestRow);
            case 2100000158: return typeof(ClientMV.Protocol.GuildChatRow);
            case 2100000127: return typeof(ClientMV.Protocol.SeasonInfoRow);
            case 2100000124: return typeof(ClientMV.Protocol.ScheduleRow);
            case 2100000125: return typeof(ClientMV.Protocol.SeasonRow);
        }
        // Unknown ids give null instead of an exception, unlike CreateRow and GetTypeId(Type), so
        // the result has to be checked before it is used.
        return null;
    }

    /// <summary>
    /// Builds a new, default-constructed row for typeId using the same mapping as GetType, but
    /// returning an instance rather than its Type; 2100000113 yields a new DeckRow.
    /// </summary>
    public IRow CreateRow(int typeId)
    {
        // Each case calls the row's parameterless constructor, so every listed row class needs
        // one, and adding a row type means adding a case here as well.
        switch (typeId)
        {
            case 2100000001: return new AccountRow();
            case 2100000008: return new LoginTimeRow();
            case 2100000004: return new LevelAndExpRow();
            case 2100000007: return new MoneyRow();
            case 2100000107: return new CardRow();
            case 2100000118: return new CardReworkRow();
            case 2100000180: return new TitleRow();
            case 2100000115: return new LeaderRow();
            case 2100000183: return new LastPlayDeckRow();
            case 2100000113: return new DeckRow();
            case 2100000114: return new DeckStructureRow();
            case 2100000104: return new StageRow();
            case 2100000135: return new TrialRow();
            case 2100000112: return new ShopRow();
            case 2100000149: return new ShopItemRow();
            case 2100000105: return new FriendRequestRow();
            case 2100000106: return new FriendRow();
            case 2100000116: return new SeasonRecordRow();
            case 2100000122: return new BoosterTicketRow();
            case 2100000123: return new CardRequestRow();
            case 2100000162: return new CardRequestDateRow();
            case 2100000117: return new MailRow();
            case 2100000160: return new ReceiptRow();
            case 2100000128: return new GuildDailyStorageRow();
            case 2100000145: return new ChallengeDailyStorageRow();
            case 2100000129: return new DailyMissionRow();
            case 2100000130: return new ChallengeRow();
            case 2100000131: return new ChallengeSeasonRecordRow();
            case 2100000132: return new AttendanceRewardRow();
            case 2100000136: return new StageHistoryRow();
            case 2100000143: return new PlayerPrefsRow();
            case 2100000147: return new ProgressRewardRow();
            case 2100000152: return new SeenCardRow();
            case 2100000154: return new AchievementRecordRow();
            case 2100000155: return new QuestRow();
            case 2100000157: return new PlayingEventStageRow();
            case 2100000156: return new EventStageRecordRow();
            case 2100000169: return new CouponHistoryRow();
            case 2100000171: return new EventFlagRow();
            case 2100000163: return new DailyRewardRow();
            case 2100000173: return new CardDonationHistoryRow();
            case 2100000174: return new LastPlayTimeRow();
            case 2100000175: return new CardBoxRow();
            case 2100000176: return new SpecificDeckRow();
            case 2100000178: return new InfinityRow();
            case 2100000179: return new EntranceTicketDateRow();
            case 2100000182: return new DuelDropRewardRow();
            case 2100000185: return new EliminationRow();
            case 2100000184: return new EliminationSeasonRecordRow();
            case 2100000186: return new BlitzTrialRow();
            case 2100000108: return new GuildAccountRow();
            case 2100000161: return new GuildLevelAndExpRow();
            case 2100000109: return new GuildMemberRow();
            case 2100000110: return new GuildJoinRequestRow();
            case 2100000158: return new GuildChatRow();
            case 2100000127: return new SeasonInfoRow();
            case 2100000124: return new ScheduleRow();
            case 2100000125: return new SeasonRow();
        }
        // Unknown ids throw ArgumentException with the id in the message, so this method never
        // returns null.
        throw new System.ArgumentException("모르는 typeId 입니다: " + typeId);
    }
}


// ==================================================
//
// Message 관련 (protocol class)
//
// ==================================================

public class InboxMsg : IJsonMessage
{
    /// <summary>
    /// Kind of inbox message. Neither this field nor msg is checked for null, unlike most Arg and
    /// Ret constructors below.
    /// </summary>
    public InboxType type;
    public string msg;
    /// <summary>
    /// Copies both arguments as given; any InboxType value and any string, null included, are
    /// accepted.
    /// </summary>
    public InboxMsg(InboxType type, string msg)
    {
        this.type = type;
        this.msg = msg;
    }
}

/// <summary>
/// Pairs an Arg with no fields and a Ret holding one long; the outer class holds no data and only
/// groups the two nested types.
/// </summary>
public class Anonymous_NewEntityId
{
    public Anonymous_NewEntityId()
    {
    }

    /// <summary>
    /// Has no fields, so constructing it is all a caller needs to do for this Arg.
    /// </summary>
    public class Arg : IJsonMessage
    {
        public Arg()
        {
        }
    }

    public class Ret : IJsonMessage
    {
        /// <summary>
        /// Plain long, not nullable, so every Ret carries a value, 0 included.
        /// </summary>
        public long newEntityId;

        public Ret(long newEntityId)
        {
            this.newEntityId = newEntityId;
        }
    }
}

/// <summary>
/// Arg carries an accountId and a flag, Ret a single bool.
/// </summary>
public class Anonymous_UserExists
{
    public Anonymous_UserExists()
    {
    }

    public class Arg : IJsonMessage
    {
        public string accountId;
        /// <summary>
        /// Plain bool, copied without any check, so both values are accepted.
        /// </summary>
        public bool isActiveOnly;

        public Arg(string accountId, bool isActiveOnly)
        {
            this.accountId = accountId;
            this.isActiveOnly = isActiveOnly;

            // The assert runs after both fields are assigned; isActiveOnly is a value type and is
            // not checked.
            Assert.IsNotNull(accountId, "must not be null: accountId string");
        }
    }

    public class Ret : IJsonMessage
    {
        /// <summary>
        /// Non-nullable bool, so a Ret always holds true or false.
        /// </summary>
        public bool exists;

        public Ret(bool exists)
        {
            this.exists = exists;
        }
    }
}

/// <summary>
/// Arg wraps one name string, Ret one bool.
/// </summary>
public class Anonymous_IsAvailableName
{
    public Anonymous_IsAvailableName()
    {
    }

    public class Arg : IJsonMessage
    {
        public string name;

        public Arg(string name)
        {
            this.name = name;

            // Only null is asserted; length and content of the name are not checked in this
            // constructor.
            Assert.IsNotNull(name, "must not be null: name string");
        }
    }

    public class Ret : IJsonMessage
    {
        /// <summary>
        /// Non-nullable bool, copied without any check.
        /// </summary>
        public bool isAvailable;

        public Ret(bool isAvailable)
        {
            this.isAvailable = isAvailable;
        }
    }
}

/// <summary>
/// Arg wraps a VersionInfo, Ret a single bool.
/// </summary>
public class Anonymous_IsAvailableVersion
{
    public Anonymous_IsAvailableVersion()
    {
    }

    public class Arg : IJsonMessage
    {
        public VersionInfo version;

        public Arg(VersionInfo version)
        {
            this.version = version;

            // The only check in this Arg: version must not be null.
            Assert.IsNotNull(version, "must not be null: version VersionInfo");
        }
    }

    public class Ret : IJsonMessage
    {
        /// <summary>
        /// Copied without any check, like the other bool results in this file.
        /// </summary>
        public bool isAvailable;

        public Ret(bool isAvailable)
        {
            this.isAvailable = isAvailable;
        }
    }
}

/// <summary>
/// Uses the same VersionInfo type as Anonymous_IsAvailableVersion.Arg, but here it sits in Ret
/// while Arg is empty.
/// </summary>
public class Anonymous_GetServerVersion
{
    public Anonymous_GetServerVersion()
    {
    }

    public class Arg : IJsonMessage
    {
        public Arg()
        {
        }
    }

    public class Ret : IJsonMessage
    {
        public VersionInfo version;

        public Ret(VersionInfo version)
        {
            this.version = version;

            // Asserted the same way as the Arg side of Anonymous_IsAvailableVersion, so a Ret
            // built with a null version fails the same check.
            Assert.IsNotNull(version, "must not be null: version VersionInfo");
        }
    }
}

/// <summary>
/// Arg wraps a userName string; Ret carries a nullable id.
/// </summary>
public class Anonymous_FindUserId
{
    public Anonymous_FindUserId()
    {
    }

    public class Arg : IJsonMessage
    {
        public string userName;

        public Arg(string userName)
        {
            this.userName = userName;

            // Only the argument is asserted; the Ret side of this pair has no assert at all.
            Assert.IsNotNull(userName, "must not be null: userName string");
        }
    }

    public class Ret : IJsonMessage
    {
        /// <summary>
        /// long? so a Ret can be built without an id; nothing asserts it, so null is a legal value
        /// of this field.
        /// </summary>
        public long? userId;

        public Ret(long? userId)
        {
            this.userId = userId;
        }
    }
}

/// <summary>
/// Arg carries two required strings; Ret has no fields, so it carries no data back.
/// </summary>
public class Anonymous_SubmitEntryTicket
{
    public Anonymous_SubmitEntryTicket()
    {
    }

    public class Arg : IJsonMessage
    {
        public string accountId;
        public string entryTicket;

        public Arg(string accountId, string entryTicket)
        {
            this.accountId = accountId;
            this.entryTicket = entryTicket;

            // Both strings are asserted in declaration order after both fields are set.
            Assert.IsNotNull(accountId, "must not be null: accountId string");
            Assert.IsNotNull(entryTicket, "must not be null: entryTicket string");
        }
    }

    public class Ret : IJsonMessage
    {
        public Ret()
        {
        }
    }
}

/// <summary>
/// The widest Arg in the file: fifteen constructor parameters copied in order into fields of the
/// same names, followed by a Ret with three fields.
/// </summary>
public class Anonymous_NewUser
{
    public Anonymous_NewUser()
    {
    }

    public class Arg : IJsonMessage
    {
        public LoginType type;
        public string accountId;
        public string token;
        public string name;
        public string profileImage;
        public string welvivik;
        public string locale;
        public string version;
        public string country;
        public string osType;
        public string osVersion;
        public string market;
        public string deviceInfo;
        /// <summary>
        /// Asserted non-null together with the strings in the constructor below.
        /// </summary>
        public EvtaRel.TimezoneOffset timezoneOffset;
        /// <summary>
        /// adid is the only string field in this Arg without a null assert, so a null adid is
        /// accepted; type is an enum and is also unchecked.
        /// </summary>
        public string adid;

        /// <summary>
        /// Parameter order follows field order; since thirteen of the parameters are strings,
        /// swapping two of them still compiles and only shows up in the field values.
        /// </summary>
        public Arg(LoginType type, string accountId, string token, string name, string profileImage, string welvivik, string locale, string version, string country, string osType, string osVersion, string market, string deviceInfo, EvtaRel.TimezoneOffset timezoneOffset, string adid)
        {
            this.type = type;
            this.accountId = accountId;
            this.token = token;
            this.name = name;
            this.profileImage = profileImage;
            this.welvivik = welvivik;
            this.locale = locale;
            this.version = version;
            this.country = country;
            this.osType = osType;
            this.osVersion = osVersion;
            this.market = market;
            this.deviceInfo = deviceInfo;
            this.timezoneOffset = timezoneOffset;
            this.adid = adid;

            // Thirteen asserts, one for every field except type and adid; they run after all
            // fields are assigned.
            Assert.IsNotNull(accountId, "must not be null: accountId string");
            Assert.IsNotNull(token, "must not be null: token string");
            Assert.IsNotNull(name, "must not be null: name string");
            Assert.IsNotNull(profileImage, "must not be null: profileImage string");
            Assert.IsNotNull(welvivik, "must not be null: welvivik string");
            Assert.IsNotNull(locale, "must not be null: locale string");
            Assert.IsNotNull(version, "must not be null: version string");
            Assert.IsNotNull(country, "must not be null: country string");
            Assert.IsNotNull(osType, "must not be null: osType string");
            Assert.IsNotNull(osVersion, "must not be null: osVersion string");
            Assert.IsNotNull(market, "must not be null: market string");
            Assert.IsNotNull(deviceInfo, "must not be null: deviceInfo string");
            Assert.IsNotNull(timezoneOffset, "must not be null: timezoneOffset TimezoneOffset");
        }
    }

    public class Ret : IJsonMessage
    {
        /// <summary>
        /// Required non-null; an empty list still passes the assert.
        /// </summary>
        public List<DocumentTableResync> resyncList;
        /// <summary>
        /// Nullable and not asserted, and userName below is not asserted either, so a Ret can be
        /// built with either of them left null.
        /// </summary>
        public long? userId;
        public string userName;

        /// <summary>
        /// Copies all three fields first, then checks only resyncList.
        /// </summary>
        public Ret(List<DocumentTableResync> resyncList, long? userId, string userName)
        {
            this.resyncList = resyncList;
            this.userId = userId;
            this.userName = userName;

            Assert.IsNotNull(resyncList, "must not be null: resyncList List<DocumentTableResync>");
        }
    }
}
}
