/*
 * Describes one ability category read from JSON: its category string, its index, its name key and
 * the list of ability tags it groups.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace EvtaRel.Data
{
	public class CardAbilityData
	{
		public const string CATEGORY_NONE = "None";
		public const string CATEGORY_ETC = "Etc";
		public const string CATEGORY_ATTACK = "Attack";

		[JsonProperty]
		public string Category { get; private set; }

		[JsonProperty]
		public int Index { get; private set; }

		[JsonProperty]
		public string CategoryNameKey { get; private set; }

		/// <summary>
		/// Json.NET passes ',' and '/' to the AbilityTagListConverter constructor, and that
		/// converter then builds the tag list.
		/// </summary>
		[JsonProperty]
		[JsonConverter(typeof(AbilityTagListConverter), ',', '/')]
		public List<AbilityTag> AbilityList { get; private set; }
	}
}
