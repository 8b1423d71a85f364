/*
 * Loads per-rarity card level-up tables (extra card count, gold cost, reward exp) from an encoded
 * JSON resource and answers lookups by rarity and level. Initialize builds an empty list per
 * rarity for each table, then walks the "Card", "Gold" and "Exp" sections row by row, appending
 * each value to the list of the rarity its column name parses to, so list index i holds level i+1.
 * The getters map a 1-based level onto that index and return -1 when it is out of range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvtaRel;
using IxmeZa;
using Newtonsoft.Json.Linq;

namespace ClientMV.Data
{
	public class CardLevelUpRepository
	{
		private Dictionary<CardRarity, List<int>> extraCountTable;
		private Dictionary<CardRarity, List<int>> goldTable;
		private Dictionary<CardRarity, List<int>> expTable;

		public CardLevelUpRepository()
		{
			// Tables are filled at construction; calling Initialize again discards and rebuilds
			// all three from the resource.
			Initialize();
		}

		public void Initialize()
		{
			extraCountTable = new Dictionary<CardRarity, List<int>>();
			goldTable = new Dictionary<CardRarity, List<int>>();
			expTable = new Dictionary<CardRarity, List<int>>();
			foreach (var rarity in EnumImpl<CardRarity>.Values)
			{
				extraCountTable[rarity] = new List<int>();
				goldTable[rarity] = new List<int>();
				expTable[rarity] = new List<int>();
			}

			string resourceName = "Data/CardLevelUpData";
			{
				var table = IxmeZa.BundleResources.LoadEncodedJson<JObject>(resourceName);
				// Row count comes from "Card" only; "Gold" and "Exp" are read with the same keys
				// "1".."n", so they need at least as many rows.
				for (int i = 0; i < table["Card"].Count(); i++)
				{
					var cardProps = table["Card"][(i + 1).ToString()].Children<JProperty>().ToList();
					var goldProps = table["Gold"][(i + 1).ToString()].Children<JProperty>().ToList();
					var expProps = table["Exp"][(i + 1).ToString()].Children<JProperty>().ToList();
					foreach (JProperty cardProperty in cardProps)
					{
						// The "Level" column is skipped because the level is implied by row order.
						if (cardProperty.Name == "Level")
							continue;
						var rarity = EnumImpl<CardRarity>.FromRawValue(cardProperty.Name);
						extraCountTable[rarity].Add((int)cardProperty.Value);
					}

					foreach (JProperty goldProperty in goldProps)
					{
						if (goldProperty.Name == "Level")
							continue;
						var rarity = EnumImpl<CardRarity>.FromRawValue(goldProperty.Name);
						goldTable[rarity].Add((int)goldProperty.Value);
					}

					foreach (JProperty expProperty in expProps)
					{
						if (expProperty.Name == "Level")
							continue;
						var rarity = EnumImpl<CardRarity>.FromRawValue(expProperty.Name);
						expTable[rarity].Add((int)expProperty.Value);
					}
				}
			}
		}

		public int GetRequiredCount(CardRarity rarity, int currentLevel)
		{
			var table = extraCountTable[rarity];
			// Level 1 reads index 0; with 10 entries, level 10 returns table[9], while level 0 or
			// 11 returns -1.
			if (currentLevel > 0 && table.Count >= currentLevel)
				return table[currentLevel - 1];
			return -1;
		}

		public int GetRequiredGold(CardRarity rarity, int currentLevel)
		{
			var table = goldTable[rarity];
			if (currentLevel > 0 && table.Count >= currentLevel)
				return table[currentLevel - 1];
			return -1;
		}

		public int GetRewardExp(CardRarity rarity, int currentLevel)
		{
			var table = expTable[rarity];
			if (currentLevel > 0 && table.Count >= currentLevel)
				return table[currentLevel - 1];
			return -1;
		}

		public int GetRequiredCardToMaxLv(CardRarity rarity, int currentLevel = 1)
		{
			var table = extraCountTable[rarity];

			// Levels below 1 are treated as 1.
			currentLevel = Math.Max(currentLevel, 1);
			int total = 0;
			for (int i = currentLevel; i <= table.Count; i++)
			{
				// A zero entry ends the sum: counts [2, 3, 0, 5] from level 1 give 5, not 10.
				if (table[i- 1] == 0)
					break;
				total += table[i - 1];
			}
			return total;
		}
	}
}
