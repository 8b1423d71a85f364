/*
 * Scenario condition whose check always returns true, whatever the duel's state.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsConfigNotDev : ICondition
	{
		public IsConfigNotDev()
		{
		}

		public bool Check(Duel duel)
		{
			return true;
		}
	}
}
