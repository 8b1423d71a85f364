using System;
using System.Collections.Generic;
using System.Linq;

using EvtaRel.Data;

namespace EvtaRel.Duel
{
	/// <summary>
	/// DuelCalculator 의 카드 레벨 수치: 카드 화면(손패, 상세, 레벨업)이 보여줄 레벨별 공격력과 체력.
	/// 듀얼 안의 캐릭터와 같은 계산이다 (Character.CalculateBaseAttack/CalculateBaseHp).
	/// </summary>
	public static partial class DuelCalculator
	{
		/// <summary>
		/// 레벨의 공격력: 기본 공격력 + 희귀도별 강화표의 (레벨 - 1) 번째까지의 합. AI 패널티 비율(%)만큼 더 올린다.
		/// </summary>
		public static int GetCharacterAttackByLevel(int attack, Dictionary<CardRarity, List<int>> enhanceTable, int level, CardRarity rarity, int aIPenaltyAddStatRatio = 0)
		{
			return AddStatRatio(attack + GetLevelEnhance(rarity, level, enhanceTable), aIPenaltyAddStatRatio);
		}

		/// <summary>
		/// 레벨의 체력: 기본 체력 + 희귀도별 강화표의 (레벨 - 1) 번째까지의 합. AI 패널티 비율(%)만큼 더 올린다.
		/// </summary>
		public static int GetCharacterHpByLevel(int hp, Dictionary<CardRarity, List<int>> enhanceTable, int level, CardRarity rarity, int aIPenaltyAddStatRatio = 0)
		{
			return AddStatRatio(hp + GetLevelEnhance(rarity, level, enhanceTable), aIPenaltyAddStatRatio);
		}

		/// <summary>
		/// 리더 스킬 보정을 받는 레벨의 공격력. 리더 스킬의 종류는 None(보정 없음)뿐이다.
		/// </summary>
		public static int GetCharacterAttackByLevel(int attack, Dictionary<CardRarity, List<int>> enhanceTable, int level, CardRarity rarity, LeaderSkillType leaderSkillType)
		{
			return GetCharacterAttackByLevel(attack, enhanceTable, level, rarity);
		}

		/// <summary>
		/// 리더 스킬 보정을 받는 레벨의 체력. 리더 스킬의 종류는 None(보정 없음)뿐이다.
		/// </summary>
		public static int GetCharacterHpByLevel(int hp, Dictionary<CardRarity, List<int>> enhanceTable, int level, CardRarity rarity, LeaderSkillType leaderSkillType)
		{
			return GetCharacterHpByLevel(hp, enhanceTable, level, rarity);
		}

		private static int GetLevelEnhance(CardRarity rarity, int level, Dictionary<CardRarity, List<int>> enhanceTable)
		{
			List<int> table;
			if (enhanceTable == null || rarity == null || enhanceTable.TryGetValue(rarity, out table) == false)
			{
				return 0;
			}
			return table.Take(Math.Max(0, level - 1)).Sum();
		}

		private static int AddStatRatio(int value, int ratioPercent)
		{
			return value + value * ratioPercent / 100;
		}
	}
}
