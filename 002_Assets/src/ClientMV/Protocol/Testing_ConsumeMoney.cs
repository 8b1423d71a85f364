/*
 * Test-only request that removes an amount of the named money type, with the same fields and
 * checks as Testing_AddMoney.
 */
using DrasaBex;

// [TESTING] 資金を減らす
namespace ClientMV.Protocol
{
	public class Testing_ConsumeMoney
	{
		public class Arg : IJsonMessage
		{
			// 資金の種類
			public string moneyType;
			// 数量
			public int amount;

			public Arg(string moneyType, int amount)
			{
				this.moneyType = moneyType;
				// amount is not range-checked here, so zero or negative values pass this
				// constructor.
				this.amount = amount;
				Assert.IsNotNull(moneyType, "must not be null: moneyType string");
			}
		}

		public class Ret : IJsonMessage
		{
			// ユーザーパッチ
			public DocumentPatch userPatch;

			public Ret(DocumentPatch userPatch)
			{
				this.userPatch = userPatch;
				Assert.IsNotNull(userPatch, "must not be null: userPatch DocumentPatch");
			}
		}
	}
}
