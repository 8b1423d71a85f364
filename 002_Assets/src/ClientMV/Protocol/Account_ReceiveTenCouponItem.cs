/*
 * Sends a token and a coupon code obtained with it to receive a coupon item; Ret returns only the
 * user patch, with no ParcelOutput as in the reward requests.
 */
using DrasaBex;

// 10クーポンを受け取る
namespace ClientMV.Protocol
{
	public class Account_ReceiveTenCouponItem
	{
		public class Arg : IJsonMessage
		{
			// Toyトークン
			public string toyToken;
			// Toyで取得したクーポンコード
			public string coupon;

			public Arg(string toyToken, string coupon)
			{
				this.toyToken = toyToken;
				this.coupon = coupon;
				Assert.IsNotNull(toyToken, "must not be null: toyToken string");
				// Both strings are checked only for null, so an empty token or coupon is not
				// rejected here.
				Assert.IsNotNull(coupon, "must not be null: coupon string");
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
