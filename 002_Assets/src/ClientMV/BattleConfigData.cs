/*
 * Holds seven on/off battle settings as auto-properties. Each is tagged with JsonProperty, so
 * Json.NET reads and writes it under its own name, and a key absent from the JSON leaves that flag
 * false.
 */
using IxmeZa;
using Newtonsoft.Json;

namespace ClientMV
{
	public class BattleConfigData
	{
		[JsonProperty]
		public bool EnableUseFragmentTable { get; set; }

		[JsonProperty]
		public bool EnableTrigger { get; set; }

		[JsonProperty]
		public bool DisableCosmicCenterLock { get; set; }

		[JsonProperty]
		public bool EnableCosmicVertices { get; set; }

		[JsonProperty]
		public bool AdvantagePostPlayer { get; set; }

		[JsonProperty]
		public bool ExhaustNotReduceStat { get; set; }

		[JsonProperty]
		public bool ExhaustCanCounterAttack { get; set; }
	}
}
