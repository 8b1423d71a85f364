namespace ClientMV.Data
{
	public static partial class DB
	{
		public static DuelPVPTierDataRepository DuelPVPTierDataRepository { get; private set; }

		// 랭킹 PVP 의 티어 데이터 (DuelPVPTierDataRepository 와 같은 인스턴스)
		public static PVPTierDataRepository PVPTierDataRepository
		{
			get { return DuelPVPTierDataRepository; }
		}

		static partial void CreateDuelPVPTierDataRepository()
		{
			DuelPVPTierDataRepository = new DuelPVPTierDataRepository();
		}
	}
}
