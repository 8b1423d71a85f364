using System.Collections.Generic;

namespace ClientMV.Data
{
	// 개인 상자(Data/RandomBoxPersonalChestData) 한 개: 카드 이름마다 들어 있는 장수와 확률
	public class RandomBoxPersonalChestData
	{
		public string ChestName;
		public Dictionary<string, int> CardCountDic;
		public Dictionary<string, int> CardRatioDic;
	}
}
