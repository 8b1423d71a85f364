/*
 * Uploads user settings as a JSON string in Arg and receives the user patch.
 */
using DrasaBex;

// ユーザー設定情報の書き込み
namespace ClientMV.Protocol
{
	public class Account_WritePlayerPrefs
	{
		public class Arg : IJsonMessage
		{
			// json データ
			public string data;

			public Arg(string data)
			{
				this.data = data;
				// The string is checked for null only; whether it holds valid JSON is not tested
				// by this constructor.
				Assert.IsNotNull(data, "must not be null: data string");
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
