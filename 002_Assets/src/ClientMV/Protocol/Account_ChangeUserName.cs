/*
 * Arg holds the requested user name and Ret returns a DocumentPatch; each constructor stores its
 * value and then hands it to Assert.IsNotNull.
 */
using DrasaBex;

// ユーザー名を変更する
namespace ClientMV.Protocol
{
	public class Account_ChangeUserName
	{
		public class Arg : IJsonMessage
		{
			// ユーザー名
			public string name;

			public Arg(string name)
			{
				this.name = name;
				// Only null is checked here, so an empty name passes this constructor.
				Assert.IsNotNull(name, "must not be null: name string");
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
