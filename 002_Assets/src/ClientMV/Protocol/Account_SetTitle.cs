/*
 * Sends the chosen TitleName and gets back the user patch.
 */
using DrasaBex;
using EvtaRel;

// 肩書を変更する
namespace ClientMV.Protocol
{
	public class Account_SetTitle
	{
		public class Arg : IJsonMessage
		{
			// ユーザーが選べる肩書の名前。プレフィックスとサフィックスを表す配列
			public TitleName titleName;

			public Arg(TitleName titleName)
			{
				// Unlike the other Arg constructors here, titleName is stored without a null
				// check, so a null title is accepted by this constructor.
				this.titleName = titleName;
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
