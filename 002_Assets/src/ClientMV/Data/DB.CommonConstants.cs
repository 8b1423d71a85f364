/*
 * Loads the common constants as name-to-int pairs from the encoded JSON bundle resource
 * "Data/CommonConstants".
 */
using System.Collections.Generic;

namespace ClientMV.Data
{
	public static partial class DB
	{
		// 게임 공통 상수 (LeaderHpDefault, InitialResourceDefault, ...)
		public static Dictionary<string, int> CommonConstants { get; private set; }

		static partial void CreateCommonConstants()
		{
			// A null load result falls back to an empty dictionary, so the property is never null
			// after creation.
			CommonConstants = IxmeZa.BundleResources.LoadEncodedJson<Dictionary<string, int>>("Data/CommonConstants")
				?? new Dictionary<string, int>();
		}
	}
}
