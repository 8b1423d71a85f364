/*
 * Scenario condition that passes whenever the current wave reports a loss through CheckLose.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsLoseWave : ICondition
	{
		public IsLoseWave()
		{
		}

		public bool Check(Duel duel)
		{
			return duel.Wave.CheckLose();
		}
	}
}
