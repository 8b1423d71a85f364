/*
 * Holds the RewardDataRepository instance that PostAssetBundleInit creates; it is null before that
 * call runs.
 */
using Assets.Scripts.Data;

namespace ClientMV.Data
{
	public static partial class DB
	{
		public static RewardDataRepository RewardDataRepository { get; private set; }

		static partial void CreateRewardDataRepository()
		{
			RewardDataRepository = new RewardDataRepository();
		}
	}
}
