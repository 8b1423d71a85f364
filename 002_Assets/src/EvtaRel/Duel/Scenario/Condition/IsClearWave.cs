/*
 * Scenario condition that passes whenever the current wave reports a win through CheckWin.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsClearWave : ICondition
	{
		public IsClearWave()
		{
		}

		public bool Check(Duel duel)
		{
			return duel.Wave.CheckWin ();
		}
	}
}
