/*
 * Scenario condition that passes when duel.WaveTurn equals WaveTurn exactly.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsWaveTurn : ICondition
	{
		[JsonProperty]
		public int WaveTurn;

		public IsWaveTurn()
		{
		}

		public bool Check(Duel duel)
		{
			return duel.WaveTurn == WaveTurn;
		}
	}
}
