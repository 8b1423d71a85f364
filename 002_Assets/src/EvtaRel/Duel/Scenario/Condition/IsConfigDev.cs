/*
 * Scenario condition whose check returns true for every duel, without reading any duel state.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsConfigDev : ICondition
	{
		public IsConfigDev()
		{
		}

		public bool Check(Duel duel)
		{
			return true;
		}
	}
}
