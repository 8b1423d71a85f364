/*
 * Holds one ranking row for a PVP scroll list; its values are set only by the constructors.
 */
using ClientMV.Data;

namespace ClientMV.UI.PVP
{
	using static ClientMV.Data.DB;
	// UI 프리팹에서 사용할 데이터 정의
	public class PVPUserData : IScrollItemData
	{
		public int Rank { get; private set; }
		public PVPTierData Tier { get; private set; }
		public string UserName { get; private set; }
		public int Win { get; private set; }
		public int Lose { get; private set; }

		/// <summary>
		/// A placeholder row with rank 0, name "-", no wins or losses, and a tier looked up by a
		/// fixed key.
		/// </summary>
		public PVPUserData()
		{
			Rank = 0;
			Tier = DuelPVPTierDataRepository.Find("RankPVP_Bronze2");
            UserName = "-";
            Win = 0;
            Lose = 0;
		}

		public PVPUserData(Protocol.PVPRanker pvpRanker)
		{
			Rank = pvpRanker.rank;
            UserName = pvpRanker.userName;
            Win = pvpRanker.win;
            Lose = pvpRanker.lose;
			Tier = DuelPVPTierDataRepository.Find(pvpRanker.tier);
		}
	}
}
