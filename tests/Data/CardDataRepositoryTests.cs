using System;
using ClientMV.Data;
using IxmeZa;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Data
{
	[Collection("Engine")]
	public class CardDataRepositoryTests
	{
		// The card table and its details load from Data/CardData and Data/CardDetailData; a name the table does not
		// know gives the Dummy card, and a card's default stand-in follows its kind, as the asset loaders expect.
		[Fact]
		public void CardsLoadWithTheirDetailsAndAnUnknownNameGivesTheDummy()
		{
			// The repository reads its data files from under BundleResources.LocalPath, so the
			// path is set before it is constructed.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			var cards = new CardDataRepository();

			var thor = cards.GetCardData("ThorThorOdinson");
			Assert.Equal(5, thor.cost);
			Assert.Equal("Text/Card/ThorThorOdinson/Finish", thor.finishWordKey);
			Assert.Contains("LokiLaufeyson", cards.GetRelationData("ThorThorOdinson").Allies);
			Assert.Contains("IronManModel38TonyStark", cards.GetAllCharacterCardNames());
			// ThorJaneFoster is a card but not a character card, so it is left out of the
			// character names.
			Assert.DoesNotContain("ThorJaneFoster", cards.GetAllCharacterCardNames());

			Assert.Equal("Dummy", cards.GetCardData("NoSuchCard").name);
			Assert.Equal("ActionTbdDummy", cards.GetDefaultCardName("ThorJaneFoster"));
			Assert.Equal("Dummy", cards.GetDefaultCardName("AsgardianWarrior"));
		}
	}
}
