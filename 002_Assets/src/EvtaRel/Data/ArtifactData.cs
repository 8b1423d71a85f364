/*
 * Holds one artifact's record as read by Json.NET. Every member carries JsonProperty, so the
 * private setters are still filled during deserialization while other code can only read them. The
 * exception is rarity, a public field that stays writable.
 */
using Newtonsoft.Json;

using EvtaRel;

namespace EvtaRel.Data
{
	public class ArtifactData
	{
		[JsonProperty]
		public string name { get; private set; }

		[JsonProperty]
		public CardRarity rarity;

		[JsonProperty]
		public string currentAliasKey { get; private set; }

		[JsonProperty]
		public string currentAlias { get; private set; }

		[JsonProperty]
		public string leader { get; private set; }

		[JsonProperty]
		public bool generateBan { get; private set; }

		[JsonProperty]
		public bool boosterBan { get; private set; }

		[JsonProperty]
		public string icon { get; private set; }

		[JsonProperty]
		public string text { get; private set; }

		[JsonProperty]
		public string triggerValue1 { get; private set; }

		[JsonProperty]
		public string triggerValue2 { get; private set; }

		[JsonProperty]
		public string triggerValue3 { get; private set; }
	}
}
