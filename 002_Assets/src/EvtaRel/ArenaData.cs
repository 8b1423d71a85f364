/*
 * Holds the settings for an arena duel: a float ratio for my leader's HP, plus opponent bonuses
 * for resources and for ATK and HP. It also holds an opponent card-upgrade count and upgrade
 * amount. The setters are internal, so code outside this assembly can only read the values after
 * construction.
 */
using IxmeZa;
using Silvervine.Core.NET;
using EvtaRel.Duel;
using DG.Tweening;
using EvtaRel.EpochDateBorder;
using Newtonsoft.Json;

namespace EvtaRel
{
	public class ArenaDuelOptions
	{
		public float MyLeaderHpRatio { get; internal set; }
		public int OpponentResourceBonus { get; internal set; }
		public int OpponentATKHPBonus { get; internal set; }
		public int OpponentCardUpgradeCount { get; internal set; }
		public int OpponentCardUpgradeAmount { get; internal set; }

		public ArenaDuelOptions(
			float myLeaderHpRatio,
			int opponentResourceBonus,
			int opponentAtkHpBonus,
			int opponentCardUpgradeCount,
			int opponentCardUpgradeAmount)
		{
			MyLeaderHpRatio = myLeaderHpRatio;
			OpponentResourceBonus = opponentResourceBonus;
			OpponentATKHPBonus = opponentAtkHpBonus;
			OpponentCardUpgradeCount = opponentCardUpgradeCount;
			OpponentCardUpgradeAmount = opponentCardUpgradeAmount;
		}
	}
}
