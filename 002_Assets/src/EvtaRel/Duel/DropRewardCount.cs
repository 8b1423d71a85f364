/*
 * Immutable counts for each card rarity, read from JSON. GetCount maps a rarity to its matching
 * field.
 */
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
	/// <summary>
	/// 보상 카드 횟수 차감용 캐릭터 개수 값 (희귀도별)
	/// </summary>
	public class DropRewardCount
	{
		[JsonProperty]
		public readonly int Common;
		[JsonProperty]
		public readonly int Uncommon;
		[JsonProperty]
		public readonly int Rare;
		[JsonProperty]
		public readonly int Epic;
		[JsonProperty]
		public readonly int Legendary;

		[JsonConstructor]
		public DropRewardCount(int common, int uncommon, int rare, int epic, int legendary)
		{
			Common = common;
			Uncommon = uncommon;
			Rare = rare;
			Epic = epic;
			Legendary = legendary;
		}

		public int GetCount(CardRarity rarity)
		{
			if (rarity == CardRarity.Common) return Common;
			if (rarity == CardRarity.Uncommon) return Uncommon;
			if (rarity == CardRarity.Rare) return Rare;
			if (rarity == CardRarity.Epic) return Epic;
			if (rarity == CardRarity.Legendary) return Legendary;
			// A rarity matching none of the five yields 0.
			return 0;
		}
	}
}
