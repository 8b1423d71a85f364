/*
 * Loads the attack option table once, in the static constructor on first use, and GetModeTable
 * picks a sheet by player level.
 */
using System.Collections.Generic;

using Melvezo;

using IxmeZa;

namespace ClientMV.Data
{
	public static class BattlelineAttackOptionData
	{
		public static Dictionary<string, Dictionary<string, Dictionary<string, string>>> RawTable = null;
		public static Dictionary<string, Dictionary<string, string>> LevelData = null;

		static readonly string dataPath = "Data/BattlelineAttackOptionData";

		static BattlelineAttackOptionData()
		{
			RawTable = BundleResources.LoadEncodedJson<Dictionary<string, Dictionary<string, Dictionary<string, string>>>>(dataPath);
			LevelData = RawTable["LevelData"];
		}

		public static Dictionary<string, Dictionary<string, string>> GetModeTable(int playerLevel)
		{
			var sheetName = string.Empty;
			
			// Every key whose integer value is at most playerLevel overwrites sheetName, so the
			// last qualifying key in enumeration order wins. With keys 1, 10, 20 and level 15, the
			// sheet of key 10 is chosen. If no key qualifies, sheetName stays empty.
			foreach (var pairs in LevelData.Keys) // 레벨별 정렬은 되어 있다고 가정..
			{
				if (pairs.ToInt(0) <= playerLevel)
				{
					sheetName = LevelData[pairs]["SheetName"];
				}
			}

			return RawTable[sheetName];
		}
    }
}
