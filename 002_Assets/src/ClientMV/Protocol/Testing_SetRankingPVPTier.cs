/*
 * Test-only request that sets the ranking PVP tier by name together with the points held within
 * that tier.
 */
using DrasaBex;

// [TESTING] 格闘ランキング対人戦のTierを設定する
namespace ClientMV.Protocol
{
	public class Testing_SetRankingPVPTier
	{
		public class Arg : IJsonMessage
		{
			// 格闘ランキング対人戦のTier
			public string tier;
			// 格闘ランキング対人戦のTier内現在ポイント
			public int tierScore;

			public Arg(string tier, int tierScore)
			{
				this.tier = tier;
				// Only tier is null-checked; tierScore is not range-checked, and the returned
				// patch is not checked either.
				this.tierScore = tierScore;
				Assert.IsNotNull(tier, "must not be null: tier string");
			}
		}

		public class Ret : IJsonMessage
		{
			// ユーザーパッチ
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
			}
		}
	}
}
