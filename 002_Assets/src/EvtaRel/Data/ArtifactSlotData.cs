/*
 * Holds a slot's name and level, filled from JSON through private setters.
 */
using EvtaRel.Duel;
using Newtonsoft.Json;

namespace EvtaRel.Data
{
	public class ArtifactSlotData
	{
		[JsonProperty]
		public string name { get; private set; }

		[JsonProperty]
		public int level { get; private set; }
	}
}
