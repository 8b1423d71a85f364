using System.Collections.Generic;

using EvtaRel.Duel.Execution;

namespace EvtaRel.Duel
{
	/// <summary>
	/// DuelCalculator 의 행동력(사카아르 아레나): BattleConfig.UseActingPower 인 듀얼에서 영입, 카드 교체, 액션 카드 사용이 행동력을 하나씩 쓴다.
	/// </summary>
	public static partial class DuelCalculator
	{
		/// <summary>
		/// 행동력 규칙이 없거나 행동력이 남아 있으면 true.
		/// </summary>
		public static bool CheckUseActingPowerActionValidate(Duel duel, PlayerNo playerNo)
		{
			if (!duel.BattleConfig.UseActingPower)
			{
				return true;
			}
			return duel.GetPlayer(playerNo).ActingPower > 0;
		}

		/// <summary>
		/// 행동력을 하나 쓴다. recordKey 가 있으면 그 행동을 기록한다. 전능의 여신 카드(isGoddess)는 행동력을 쓰지 않는다.
		/// </summary>
		public static List<IExecution> ProcessUseActingPower(Duel duel, PlayerNo playerNo, string recordKey, bool isGoddess)
		{
			var executions = new List<IExecution>();
			if (!duel.BattleConfig.UseActingPower)
			{
				return executions;
			}
			if (recordKey != null)
			{
				executions.Add(new CombatRecord(playerNo, new List<string> { recordKey }));
			}
			if (isGoddess)
			{
				return executions;
			}
			var remain = System.Math.Max(0, duel.GetPlayer(playerNo).ActingPower - 1);
			executions.Add(new SetActingPower(playerNo, remain, remain > 0));
			return executions;
		}
	}
}
