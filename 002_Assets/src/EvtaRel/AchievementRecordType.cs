/*
 * Defines a closed set of achievement counter kinds as static instances of an enum-like class
 * built on EnumImpl. The static constructor creates all twenty-six values, and each gets a name
 * string identical to its field name. The private constructor stops other code from adding values,
 * so callers compare against these fields instead of constructing new ones.
 */
namespace EvtaRel
{
	public class AchievementRecordType : EnumImpl<AchievementRecordType>
	{
		/// <summary>
		/// The first group of thirteen counters covers activity outside a duel, such as donations,
		/// booster openings, currency use and wins.
		/// </summary>
		public static readonly AchievementRecordType CardDonationCount;
		public static readonly AchievementRecordType BoosterOpenCount;
		public static readonly AchievementRecordType FreeGoldCount;
		public static readonly AchievementRecordType GemUseCount;
		public static readonly AchievementRecordType GoldUseCount;
		public static readonly AchievementRecordType SpecialMissionPointUseCount;
		public static readonly AchievementRecordType OperationPointUseCount;
		public static readonly AchievementRecordType RankingPVPWinCount;
		public static readonly AchievementRecordType DailyMissionReceiveCount;
		public static readonly AchievementRecordType ArenaWinCount;
		public static readonly AchievementRecordType OperationWinCount;
		public static readonly AchievementRecordType CardLevelUpCount;
		public static readonly AchievementRecordType InstantCompleteTicketUseCount;

		/// <summary>
		/// The second group of thirteen carries the InDuel prefix in both the field name and the
		/// name string passed to the base class.
		/// </summary>
		public static readonly AchievementRecordType InDuelCommonCardUseCount;
		public static readonly AchievementRecordType InDuelUncommonCardUseCount;
		public static readonly AchievementRecordType InDuelRareCardUseCount;
		public static readonly AchievementRecordType InDuelEpicCardUseCount;
		public static readonly AchievementRecordType InDuelTriggerKillCount;
		public static readonly AchievementRecordType InDuelHorizontalLineAttackCount;
		public static readonly AchievementRecordType InDuelDiagonalLineAttackCount;
		public static readonly AchievementRecordType InDuelVerticalLineAttackCount;
		public static readonly AchievementRecordType InDuelActionCardUseCount;
		public static readonly AchievementRecordType InDuelAttackCharacterCount;
		public static readonly AchievementRecordType InDuelResourceAcquireCount;
		public static readonly AchievementRecordType InDuelNoDiscardCount;
		public static readonly AchievementRecordType InDuelNoLeaderAttackedCount;

		/// <summary>
		/// This runs once, before the first access to any static member, so every field is non-null
		/// by the time a caller reads it. Each literal must match its field by hand. The name is
		/// the only thing handed to the base class, so a typo here would not be caught at compile
		/// time.
		/// </summary>
		static AchievementRecordType()
		{
			CardDonationCount = new AchievementRecordType("CardDonationCount");
			BoosterOpenCount = new AchievementRecordType("BoosterOpenCount");
			FreeGoldCount = new AchievementRecordType("FreeGoldCount");
			GemUseCount = new AchievementRecordType("GemUseCount");
			GoldUseCount = new AchievementRecordType("GoldUseCount");
			SpecialMissionPointUseCount = new AchievementRecordType("SpecialMissionPointUseCount");
			OperationPointUseCount = new AchievementRecordType("OperationPointUseCount");
			RankingPVPWinCount = new AchievementRecordType("RankingPVPWinCount");
			DailyMissionReceiveCount = new AchievementRecordType("DailyMissionReceiveCount");
			ArenaWinCount = new AchievementRecordType("ArenaWinCount");
			OperationWinCount = new AchievementRecordType("OperationWinCount");
			CardLevelUpCount = new AchievementRecordType("CardLevelUpCount");
			InstantCompleteTicketUseCount = new AchievementRecordType("InstantCompleteTicketUseCount");
			InDuelCommonCardUseCount = new AchievementRecordType("InDuelCommonCardUseCount");
			InDuelUncommonCardUseCount = new AchievementRecordType("InDuelUncommonCardUseCount");
			InDuelRareCardUseCount = new AchievementRecordType("InDuelRareCardUseCount");
			InDuelEpicCardUseCount = new AchievementRecordType("InDuelEpicCardUseCount");
			InDuelTriggerKillCount = new AchievementRecordType("InDuelTriggerKillCount");
			InDuelHorizontalLineAttackCount = new AchievementRecordType("InDuelHorizontalLineAttackCount");
			InDuelDiagonalLineAttackCount = new AchievementRecordType("InDuelDiagonalLineAttackCount");
			InDuelVerticalLineAttackCount = new AchievementRecordType("InDuelVerticalLineAttackCount");
			InDuelActionCardUseCount = new AchievementRecordType("InDuelActionCardUseCount");
			InDuelAttackCharacterCount = new AchievementRecordType("InDuelAttackCharacterCount");
			InDuelResourceAcquireCount = new AchievementRecordType("InDuelResourceAcquireCount");
			InDuelNoDiscardCount = new AchievementRecordType("InDuelNoDiscardCount");
			InDuelNoLeaderAttackedCount = new AchievementRecordType("InDuelNoLeaderAttackedCount");
		}

		/// <summary>
		/// This constructor is private, so the instances assigned in the static constructor are the
		/// only ones. The name goes unchanged to EnumImpl.
		/// </summary>
		AchievementRecordType(string name) : base(name) { }
	}
}
