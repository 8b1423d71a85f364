/*
 * Carries the attend request, whose Arg has no fields, and its reply, whose Ret brings back the
 * user's DocumentPatch.
 */
using DrasaBex;

// 出席する
namespace ClientMV.Protocol
{
	public class Account_Attend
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
