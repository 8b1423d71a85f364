/*
 * Tutorial step that presents the initial deck stored under StarterDeck. It queues a
 * BuyDeckItemCall with the translated deck name and a copied card list, flagged as added deck and
 * supply pack. A StarterDeckSpecialCall follows, and both use the step's Delay.
 */
using System.Linq;
using static ClientMV.Data.DB;
using static ClientMV.UI.Shop.ShopMessage;
using Melvezo;

namespace ClientMV
{
	public class ShowStarterDeck : TutorialActivityBase
	{
		public ShowStarterDeck()
		{
			Type = TutorialElementType.ShowStarterDeck;
		}

		public override void Parse()
		{
			var deckData = Data.DB.InitialDeckDataRepository.Get("StarterDeck");

			new BuyDeckItemCall
			{
				DisplayName = LocalizationDataRepository.TranslateText(deckData.DisplayNameKey),
				CardPack = deckData.Cards.ToList(),
				IsAddDeck = true,
				IsSupplyPack = true,
			}.DelayedDispatch(Delay);

			new TutorialModule.StarterDeckSpecialCall().DelayedDispatch(Delay);
		}
	}
}
