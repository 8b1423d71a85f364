/*
 * Test-only request that adds an int amount of experience and returns a user patch.
 */
using DrasaBex;

// [TESTING] 経験値を増やす
namespace ClientMV.Protocol
{
	public class Testing_AddExp
	{
		public class Arg : IJsonMessage
		{
			// 数量
			public int amount;

			public Arg(int amount)
			{
				// amount is stored with no range check, so zero or negative values pass.
				this.amount = amount;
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
