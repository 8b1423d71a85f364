/*
 * Scenario condition that passes when the current wave's number equals WaveNumber.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvtaRel.Duel.Scenario.Condition
{
	public class IsWaveNum : ICondition
	{
		/// <summary>
		/// Read from JSON as the enum member name.
		/// </summary>
		[JsonProperty]
		[JsonConverter(typeof(StringEnumConverter))]
		public Wave.Number WaveNumber;

		public IsWaveNum()
		{
		}

		public bool Check(Duel duel)
		{
			return duel.Wave.No == WaveNumber;
		}
	}
}
