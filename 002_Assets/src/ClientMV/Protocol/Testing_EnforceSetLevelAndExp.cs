/*
 * Test-only request that sets level and experience directly and returns the user patch.
 */
using DrasaBex;

// [TESTING] レベルと経験値を設定する
namespace ClientMV.Protocol
{
	public class Testing_EnforceSetLevelAndExp
	{
		public class Arg : IJsonMessage
		{
			// レベル
			public int level;
			// 経験値
			public int exp;

			public Arg(int level, int exp)
			{
				this.level = level;
				// Neither int is range-checked, so a level or exp of zero or below passes this
				// constructor.
				this.exp = exp;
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
