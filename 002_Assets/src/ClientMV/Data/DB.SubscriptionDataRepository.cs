/*
 * Holds the SubscriptionDataRepository instance that PostAssetBundleInit creates; it is null
 * before that call runs.
 */
namespace ClientMV.Data
{
	public static partial class DB
	{
		public static SubscriptionDataRepository SubscriptionDataRepository { get; private set; }

		static partial void CreateSubscriptionDataRepository()
		{
			SubscriptionDataRepository = new SubscriptionDataRepository();
		}
	}
}
