namespace EvtaRel.Duel
{
	public static partial class DuelCalculator
	{
		/// <summary>
		/// 이 듀얼에서 트리거(카드 능력)가 켜져 있는지: 듀얼 설정(BattleConfig)의 EnableTrigger. 설정이 없으면 켜져 있다.
		/// </summary>
		public static bool IsTriggerEnabled(Duel duel, PlayerNo playerNo)
		{
			return duel.BattleConfig == null || duel.BattleConfig.EnableTrigger;
		}
	}
}
