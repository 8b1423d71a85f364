namespace EvtaRel.Duel
{
	/// <summary>
	/// 공격 예측 (DuelCalculator.CombatSimulation): 공격한 캐릭터와 공격받은 캐릭터의 전투 결과
	/// </summary>
	public class CombatSimulationResult
	{
		public CombatSimulationResult(CombatPerSlotCharacterResult combat)
		{
			Combat = combat;
		}

		public CombatPerSlotCharacterResult Combat { get; private set; }

		public bool IsAttackerDead
		{
			get { return Combat.Attacker.Hp <= 0; }
		}

		public bool IsDefenderDead
		{
			get { return Combat.Defender.Hp <= 0; }
		}
	}
}
