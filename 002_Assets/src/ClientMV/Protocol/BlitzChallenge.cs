/*
 * Plain data holders for challenge content: key art, arena tiers, AI opponent decks, blitz tiers,
 * two penalty tables and one user's challenge info. Each class has public fields and one
 * constructor that copies every argument into the matching field with no checks, so nulls and
 * out-of-range numbers pass through unchanged. SakaarArenaData and BlitzChallengeTierData hold the
 * same kinds of values. Their constructors, however, take the daily and season reward names in
 * opposite order.
 */
using EvtaRel;
using System.Collections.Generic;


namespace ClientMV.Protocol
{
    /// <summary>
    /// Wraps a single KeyArtName value.
    /// </summary>
    public class KeyArtData
    {
        public KeyArtName Name;

        public KeyArtData(KeyArtName Name)
        {
            this.Name = Name;
        }
    }

    /// <summary>
    /// One arena tier row, holding a score range, base win and loss scores, a season reset score
    /// and three reward names.
    /// </summary>
    public class SakaarArenaData
    {
        public string Name;
        public string Category;
        public int Index;
        public int RangeMin;
        public int RangeMax;
        public int WinBasicScore;
        public int LoseBasicScore;
        public int SeasonResetScore;
        public string PromoteRewardName;
        public string SeasonRewardName;
        public string DailyRewardName;

        /// <summary>
        /// Arguments are positional. The last three are the promote, season and daily reward names,
        /// in that order, which differs from BlitzChallengeTierData.
        /// </summary>
        public SakaarArenaData(string Name, string Category, int Index, int RangeMin, int RangeMax, int WinBasicScore, int LoseBasicScore, int SeasonResetScore, string PromoteRewardName, string SeasonRewardName, string DailyRewardName)
        {
            this.Name = Name;
            this.Category = Category;
            this.Index = Index;
            this.RangeMin = RangeMin;
            this.RangeMax = RangeMax;
            this.WinBasicScore = WinBasicScore;
            this.LoseBasicScore = LoseBasicScore;
            this.SeasonResetScore = SeasonResetScore;
            this.PromoteRewardName = PromoteRewardName;
            this.SeasonRewardName = SeasonRewardName;
            this.DailyRewardName = DailyRewardName;
        }
    }

    public class BlitzChallengeAIDeckData
    {
        public string Name;
        public string DisplayName;
        public LeaderName LeaderName;
        /// <summary>
        /// The caller's list reference is stored as is, so later changes to that list show up here.
        /// </summary>
        public List<CardName> CardNames;
        public int Score;
        public int Level;

        /// <summary>
        /// Score and Level are stored as given, with no range check.
        /// </summary>
        public BlitzChallengeAIDeckData(string Name, string DisplayName, LeaderName LeaderName, List<CardName> CardNames, int Score, int Level)
        {
            this.Name = Name;
            this.DisplayName = DisplayName;
            this.LeaderName = LeaderName;
            this.CardNames = CardNames;
            this.Score = Score;
            this.Level = Level;
        }
    }

    /// <summary>
    /// One blitz tier row with the same kinds of fields as SakaarArenaData, under different names.
    /// </summary>
    public class BlitzChallengeTierData
    {
        public string Name;
        public string Category;
        public int Index;
        public int ScoreMinRange;
        public int ScoreMaxRange;
        public int WinScore;
        public int LoseScore;
        public int ResetScore;
        public string PromoteRewardName;
        public string DailyRewardName;
        public string SeasonRewardName;

        /// <summary>
        /// Here the reward names come in promote, daily, season order. Because all three are
        /// strings, a call using SakaarArenaData's order would still compile but would swap the
        /// daily and season rewards.
        /// </summary>
        public BlitzChallengeTierData(string Name, string Category, int Index, int ScoreMinRange, int ScoreMaxRange, int WinScore, int LoseScore, int ResetScore, string PromoteRewardName, string DailyRewardName, string SeasonRewardName)
        {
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

    /// <summary>
    /// Has the same seven int fields, in the same constructor order, as
    /// BlitzChallengeRankPenaltyData. Because they are separate types, one cannot be passed where
    /// the other is expected.
    /// </summary>
    public class BlitzChallengeWinningStreakPenaltyData
    {
        public int MyLeaderHP;
        public int OpponentResource;
        public int OpponentATKHP;
        public int OpponentCard;
        public int OpponentCardUpgrade;
        public int WinningStreakBonus;
        public int MyActionCardCost;

        /// <summary>
        /// All seven parameters are int, so a misordered call still compiles. The argument order
        /// must follow the field order.
        /// </summary>
        public BlitzChallengeWinningStreakPenaltyData(int MyLeaderHP, int OpponentResource, int OpponentATKHP, int OpponentCard, int OpponentCardUpgrade, int WinningStreakBonus, int MyActionCardCost)
        {
            this.MyLeaderHP = MyLeaderHP;
            this.OpponentResource = OpponentResource;
            this.OpponentATKHP = OpponentATKHP;
            this.OpponentCard = OpponentCard;
            this.OpponentCardUpgrade = OpponentCardUpgrade;
            this.WinningStreakBonus = WinningStreakBonus;
            this.MyActionCardCost = MyActionCardCost;
        }
    }

    /// <summary>
    /// This is the rank-based counterpart of the winning streak penalty table, and it has an
    /// identical layout.
    /// </summary>
    public class BlitzChallengeRankPenaltyData
    {
        public int MyLeaderHP;
        public int OpponentResource;
        public int OpponentATKHP;
        public int OpponentCard;
        public int OpponentCardUpgrade;
        public int WinningStreakBonus;
        public int MyActionCardCost;

        /// <summary>
        /// As with the streak table, every parameter is int and is stored in declaration order.
        /// </summary>
        public BlitzChallengeRankPenaltyData(int MyLeaderHP, int OpponentResource, int OpponentATKHP, int OpponentCard, int OpponentCardUpgrade, int WinningStreakBonus, int MyActionCardCost)
        {
            this.MyLeaderHP = MyLeaderHP;
            this.OpponentResource = OpponentResource;
            this.OpponentATKHP = OpponentATKHP;
            this.OpponentCard = OpponentCard;
            this.OpponentCardUpgrade = OpponentCardUpgrade;
            this.WinningStreakBonus = WinningStreakBonus;
            this.MyActionCardCost = MyActionCardCost;
        }
    }

    /// <summary>
    /// One user's challenge entry. Unlike the other classes here, its fields are lower camel case.
    /// </summary>
    public class BlitzChallengeUserInfo
    {
        public long userId;
        public string userName;
        public int userLevel;
        public DeckInfo deck;
        public int score;
        public int rank;
        public int win;
        public string tier;

        /// <summary>
        /// The deck reference is kept as passed. The tier is a plain string, not a tier data
        /// object.
        /// </summary>
        public BlitzChallengeUserInfo(long userId, string userName, int userLevel, DeckInfo deck, int score, int rank, int win, string tier)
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
