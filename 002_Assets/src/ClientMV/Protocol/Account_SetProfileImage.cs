/*
 * Sets the profile image by its key and receives the user patch; each constructor stores its value
 * and then passes it to Assert.IsNotNull.
 */
using DrasaBex;

// プロフィール画像を変更する
namespace ClientMV.Protocol
{
	public class Account_SetProfileImage
	{
		public class Arg : IJsonMessage
		{
			// プロフィール画像キー
			public string profileImage;

			public Arg(string profileImage)
			{
				this.profileImage = profileImage;
				Assert.IsNotNull(profileImage, "must not be null: profileImage string");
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
