/*
 * Tutorial step that stores the shop-complete flag as true in player prefs, writing only when it
 * changed, then dispatches ProgressCall at once.
 */
using Melvezo;

namespace ClientMV
{
	public class ShopComplete : TutorialActivityBase
	{
		public ShopComplete()
		{
			Type = TutorialElementType.ShopComplete;
		}

		public override void Parse()
		{
			PlayerPrefsModule playerPrefsModule = GameSystem.FindModule<PlayerPrefsModule>();
			playerPrefsModule.SaveBoolIfChanged(TutorialConstants.SHOP_COMPLETE_PREF, true);

			new TutorialModule.ProgressCall().Dispatch();
		}
	}
}
