/*
 * Loads the battle configuration records once, in the constructor, from the encoded
 * "Data/BattleConfig" text resource, and keeps them keyed by config type name.
 */
using EvtaRel.Data;
using Newtonsoft.Json;
using System.Collections.Generic;
using IxmeZa;

namespace ClientMV
{
	public class BattleConfigDataRepository
	{
		private readonly string BattleConfigDataPath = "Data/BattleConfig";

		public readonly Dictionary<string, BattleConfigData> BattleConfigData = new Dictionary<string, BattleConfigData>();

		public BattleConfigDataRepository()
		{
			string jsonText = BundleResources.LoadEncodedText(BattleConfigDataPath);
			// The deserialized dictionary replaces the empty one made by the field initializer.
			BattleConfigData = JsonConvert.DeserializeObject<Dictionary<string, BattleConfigData>>(jsonText);
		}
	}
}
