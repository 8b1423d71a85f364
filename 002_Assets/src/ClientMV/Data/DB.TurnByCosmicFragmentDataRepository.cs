/*
 * Holds the TurnByCosmicFragmentDataRepository instance that PostAssetBundleInit creates and
 * exposes it under a second property name. Both properties return null until that call, and
 * rebuilding replaces both together.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static TurnByCosmicFragmentDataRepository TurnByCosmicFragmentDataRepository { get; private set; }

		// 턴별 코스믹 프래그먼트 생성 비율 (TurnByCosmicFragmentDataRepository 와 같은 인스턴스)
		public static TurnByCosmicFragmentDataRepository CosmicFragmentDropRatioDataRepository
		{
			get { return TurnByCosmicFragmentDataRepository; }
		}

		static partial void CreateTurnByCosmicFragmentDataRepository()
		{
			TurnByCosmicFragmentDataRepository = new TurnByCosmicFragmentDataRepository();
		}
	}
}
