/*
 * Sends a new tutorial progress value as a string and receives the user patch.
 */
using DrasaBex;

// チュートリアルの進捗を設定する
namespace ClientMV.Protocol
{
	public class Account_SetTutorialProgress
	{
		public class Arg : IJsonMessage
		{
			// 変更する新しい進捗
			public string newProgress;

			public Arg(string newProgress)
			{
				this.newProgress = newProgress;
				// Only null is checked; the string's format is not validated here, so any value,
				// including an empty one, passes.
				Assert.IsNotNull(newProgress, "must not be null: newProgress string");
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
