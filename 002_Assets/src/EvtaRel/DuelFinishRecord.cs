/*
 * Immutable record of one finished duel: win flag, leader, both sides' starting HP, duration, turn
 * count, knockout and line-attack counts for each side, damage dealt, per-objective counters,
 * knocked-out cards and infinity options. Values are set once by the constructor and exposed
 * through properties with private setters.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel
{
	/// <summary>
	/// 듀얼이 끝났을 때 서버로 보내는 결과 기록 (Duel.CreateFinishRecord)
	/// </summary>
	public class DuelFinishRecord
	{
		/// <summary>
		/// Json.NET calls this constructor when reading, matching each parameter to a JSON property
		/// by name.
		/// </summary>
		[JsonConstructor]
		public DuelFinishRecord(bool isWin, LeaderName leaderName, int initialHp, int opponentInitialHp, int durationTime, int turnCount,
			int knockoutNumber, int knockoutNumberEnemy, int lineAttackNumber, int lineAttackNumberEnemy, int dealDamage,
			Dictionary<ObjectiveType, Dictionary<string, int>> records, List<CardName> koCharacters, InfinityDuelOptions infinityOptions)
		{
			IsWin = isWin;
			LeaderName = leaderName;
			InitialHp = initialHp;
			OpponentInitialHp = opponentInitialHp;
			DurationTime = durationTime;
			TurnCount = turnCount;
			KnockoutNumber = knockoutNumber;
			KnockoutNumberEnemy = knockoutNumberEnemy;
			LineAttackNumber = lineAttackNumber;
			LineAttackNumberEnemy = lineAttackNumberEnemy;
			DealDamage = dealDamage;
			Records = records;
			KoCharacters = koCharacters;
			InfinityOptions = infinityOptions;
		}

		[JsonProperty] public bool IsWin { get; private set; }
		[JsonProperty] public LeaderName LeaderName { get; private set; }
		[JsonProperty] public int InitialHp { get; private set; }
		[JsonProperty] public int OpponentInitialHp { get; private set; }
		[JsonProperty] public int DurationTime { get; private set; }
		[JsonProperty] public int TurnCount { get; private set; }
		[JsonProperty] public int KnockoutNumber { get; private set; }
		[JsonProperty] public int KnockoutNumberEnemy { get; private set; }
		[JsonProperty] public int LineAttackNumber { get; private set; }
		[JsonProperty] public int LineAttackNumberEnemy { get; private set; }
		[JsonProperty] public int DealDamage { get; private set; }
		/// <summary>
		/// Counters grouped first by objective type, then by a string key.
		/// </summary>
		[JsonProperty] public Dictionary<ObjectiveType, Dictionary<string, int>> Records { get; private set; }
		[JsonProperty] public List<CardName> KoCharacters { get; private set; }
		[JsonProperty] public InfinityDuelOptions InfinityOptions { get; private set; }

		/// <summary>
		/// 듀얼 없이 결과 화면을 시험할 때 쓰는 기록
		/// </summary>
		public static DuelFinishRecord CreateDummy(bool isWin, LeaderName leaderName)
		{
			// Every number is zero, both collections are empty rather than null, and
			// InfinityOptions is null.
			return new DuelFinishRecord(isWin, leaderName, 0, 0, 0, 0, 0, 0, 0, 0, 0,
				new Dictionary<ObjectiveType, Dictionary<string, int>>(), new List<CardName>(), null);
		}
	}
}
