/*
 * Describes one synergy group, loaded from JSON through the marked constructor.
 */
using System.Collections.Generic;

namespace EvtaRel.Data
{
	using Newtonsoft.Json;

	public class SynergyData
	{
		/// <summary>
		/// Starts empty on each instance; the constructor does not fill it.
		/// </summary>
		public List<string> CardNameList = new List<string>();

		/// <summary>
		/// Json.NET matches parameters to JSON keys by name. Character is not a parameter, so it is
		/// set through its private setter afterwards.
		/// </summary>
		[JsonConstructor]
		public SynergyData(string name, string displayNameKey, string emblem, int statBonus, string collectionTeam, string collectionMinion)
		{
			Name = name;
			DisplayNameKey = displayNameKey;
			Emblem = emblem;
			StatBonus = statBonus;
			CollectionTeam = collectionTeam;
			CollectionMinion = collectionMinion;
		}

		[JsonProperty]
		public string Name { get; private set; }

		[JsonProperty]
		public string DisplayNameKey { get; private set; }

		[JsonProperty]
		public string Emblem { get; private set; }

		[JsonProperty]
		public int StatBonus { get; private set; }

		[JsonProperty]
		public string CollectionTeam { get; private set; }

		[JsonProperty]
		public string CollectionMinion { get; private set; }

		[JsonProperty]
		public string Character { get; private set; }
	}
}
