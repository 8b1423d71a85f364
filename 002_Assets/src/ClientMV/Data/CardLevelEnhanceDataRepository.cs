/*
 * Builds, for each card rarity, the ordered list of enhancement values per level from the encoded
 * CardLevelEnhanceData table.
 */
#pragma warning disable 0168, 0219, 0414
using System.Collections.Generic;
using Newtonsoft.Json;
using EvtaRel;

namespace ClientMV.Data
{
	public class CardLevelEnhanceDataRepository
	{
		// Public Properties
		public Dictionary<CardRarity, List<int>> EnhanceTable { get; private set; }

		// 블리츠 듀얼의 강화표: 블리츠도 같은 표를 쓴다 (BlitzPveModule 처럼)
		public Dictionary<CardRarity, List<int>> BlitzEnhanceTable
		{
			get { return EnhanceTable; }
		}

		// Constructors
		public CardLevelEnhanceDataRepository()
		{
			Initialize();
		}

		// Public Methods
		public void Initialize()
		{
			EnhanceTable = new Dictionary<CardRarity, List<int>>();
			// Every rarity gets a list, even one that is absent from the file.
			foreach (CardRarity key in CardRarity.Values)
			{
				EnhanceTable[key] = new List<int>();
			}

			string file = "Data/CardLevelEnhanceData";
			var parsedData = IxmeZa.BundleResources.LoadEncodedJson<Dictionary<string, Dictionary<string, int>>>(file);
			int i, c = parsedData.Count;
			for (i = 0; i < c; ++i)
			{
				// Rows must be keyed "1" to Count, and a missing key throws. Within a row, the
				// first zero ends that row and skips any later rarities: rows {A:10,B:20} and
				// {A:15,B:0} give A [10,15] and B [20].
				Dictionary<string, int> row = parsedData[(i + 1).ToString()];
				foreach (var keyValuePair in row)
				{
					CardRarity rarity = CardRarity.FromRawValue(keyValuePair.Key);
					if (keyValuePair.Value == 0)
						break;
					EnhanceTable[rarity].Add(keyValuePair.Value);
				}
			}
		}
	}
}
