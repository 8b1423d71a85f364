/*
 * Server-constant rows from the encoded ServerConstants bundle are collected into a lookup by key.
 * If the file is missing, the table stays empty and Find returns null for every key.
 */
using System.Collections.Generic;

namespace ClientMV.Data
{
	// 서버 상수 (GuildCreationLevel, GuildCreationCost, GuildCardRequestResetTime, ...). 없는 키는 null 이고, 쓰는 쪽이 기본값을 씁니다.
	public class ServerContantsRepository
	{
		private readonly Dictionary<string, ServerConstatntData> table;

		public ServerContantsRepository()
		{
			table = new Dictionary<string, ServerConstatntData>();
			var list = IxmeZa.BundleResources.LoadEncodedJson<List<ServerConstatntData>>("Data/ServerConstants");
			if (list == null)
			{
				return;
			}

			foreach (var data in list)
			{
				// Each row needs a non-null Key; when a key repeats, the last row wins.
				table[data.Key] = data;
			}
		}

		public ServerConstatntData Find(string key)
		{
			ServerConstatntData data;
			// A null key returns null instead of letting the dictionary throw.
			return key != null && table.TryGetValue(key, out data) ? data : null;
		}
	}
}
