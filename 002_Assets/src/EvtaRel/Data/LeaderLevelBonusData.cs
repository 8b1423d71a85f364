/*
 * Stores a level with its bonus HP and three bonus leader values, read from JSON.
 */
using Newtonsoft.Json;

namespace EvtaRel.Data
{
	public class LeaderLevelBonusData
	{
		[JsonProperty]
		public int Level { get; private set; }

		[JsonProperty]
		public int BonusHp { get; private set; }

		[JsonProperty]
		public int BonusLeaderValue1 { get; private set; }

		[JsonProperty]
		public int BonusLeaderValue2 { get; private set; }

		[JsonProperty]
		public int BonusLeaderValue3 { get; private set; }

		/// <summary>
		/// Yields a record whose level and every bonus value are zero.
		/// </summary>
		public LeaderLevelBonusData()
		{
			Level = 0;
			BonusHp = 0;
			BonusLeaderValue1 = 0;
			BonusLeaderValue2 = 0;
			BonusLeaderValue3 = 0;
		}

		/// <summary>
		/// Json.NET builds instances through this constructor and matches JSON keys to parameter
		/// names without regard to case, so the key "BonusHp" fills bonusHp.
		/// </summary>
		[JsonConstructor]
		public LeaderLevelBonusData(int level, int bonusHp, int bonusLeaderValue1, int bonusLeaderValue2, int bonusLeaderValue3)
		{
			Level = level;
			BonusHp = bonusHp;
			BonusLeaderValue1 = bonusLeaderValue1;
			BonusLeaderValue2 = bonusLeaderValue2;
			BonusLeaderValue3 = bonusLeaderValue3;
		}
	}
}
