/*
 * Tutorial step that dispatches WaitShopLoadSpecialCall at once with the ShopType string read from
 * JSON.
 */
using Newtonsoft.Json;

namespace ClientMV
{
	public class WaitShopLoad : TutorialActivityBase
	{
		[JsonProperty]
		public string ShopType;

		public WaitShopLoad()
		{
			Type = TutorialElementType.WaitShopLoad;
		}

		public override void Parse()
		{
			new TutorialModule.WaitShopLoadSpecialCall { ShopType = ShopType }.Dispatch();
		}
	}
}
