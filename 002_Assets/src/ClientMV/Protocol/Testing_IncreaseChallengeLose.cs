/*
 * Test-only request that adds to the challenge loss count; the Arg has no fields, and Ret requires
 * a non-null user patch.
 */
using DrasaBex;

// [TESTING] 格闘チャレンジの敗北回数を増やす
namespace ClientMV.Protocol
{
	public class Testing_IncreaseChallengeLose
	{
		public class Arg : IJsonMessage
		{

			public Arg()
			{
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
