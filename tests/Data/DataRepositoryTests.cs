/*
 * Loads the encoded data tables through DB and checks the lookups callers rely on: constants,
 * tips, synergy teams, card renewal, initial decks and censored words. The constructor points
 * BundleResources.LocalPath at the test binaries and runs both DB init stages before each test.
 * Because this state is static, one test can change LocalPath without affecting the others, as the
 * next constructor run resets it. Unknown keys are checked as well: some give an empty default,
 * some give null.
 */
using System.IO;
using System.Linq;
using ClientMV.Data;
using IxmeZa;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Data
{
	// DB and BundleResources.LocalPath are static: these tests run one after another, with the engine's.
	[Collection("Engine")]
	public class DataRepositoryTests
	{
		/// <summary>
		/// PreAssetBundleInit must come before PostAssetBundleInit; both read from the LocalPath
		/// set first.
		/// </summary>
		public DataRepositoryTests()
		{
			BundleResources.LocalPath = System.AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		[Fact]
		public void DBLoadsTheEncodedDataFilesAndAnswersLookups()
		{
			Assert.True(DB.IsInitialized);
			Assert.Equal(1000, DB.CommonConstants["LeaderHpDefault"]);

			var tips = DB.TipSentenceDataRepository;
			// Sorted before comparing, so the test does not depend on the order GetAllKeys yields.
			Assert.Equal(new[] { "Tip_CosmicFragment", "Tip_Deck", "Tip_Synergy" }, tips.GetAllKeys().OrderBy(x => x));
			Assert.Equal("Text/Tip/CosmicFragment", tips.GetData("Tip_CosmicFragment").SentenceKey);
			Assert.Equal(3, tips.GetData("Tip_CosmicFragment").MinExposureLevel);

			// an unknown id gives an empty tip shown at every level, as TipPresenter expects
			var unknown = tips.GetData("NoSuchTip");
			Assert.Equal(string.Empty, unknown.SentenceKey);
			Assert.Equal(999, unknown.MaxExposureLevel);
		}

		[Fact]
		public void SynergyTeamsTakeTheirCollectionAndMinionCards()
		{
			var synergy = DB.SynergyDataRepository;
			Assert.Equal("Avengers", synergy.GetSynergyTeamByCharacter("IronManModel38TonyStark").Name);
			Assert.Equal("Avengers", synergy.GetSynergyTeamByCharacter("BlackPantherTChalla").Name);
			Assert.Equal("Asgard", synergy.GetSynergyTeamByCollectionName("AsgardRoyal").Name);
			Assert.Equal("Asgard", synergy.GetSynergyTeamByCharacter("EinherjarGuard").Name);
			// A character in no synergy team gives null, not an empty team.
			Assert.Null(synergy.GetSynergyTeamByCharacter("ThanosWithInfinityGauntlet"));
		}

		[Fact]
		public void OnlyCardsInsideTheirRenewalWindowAreRenewed()
		{
			var renewal = DB.CardRenewalDataRepository;
			Assert.True(renewal.IsOpen);
			// Only one card falls inside the renewal window, and its renewed cost (3) comes from
			// the renewal table.
			Assert.Equal(new[] { "IronManModel38TonyStark" }, renewal.GetAllBeforeCard().Select(x => x.RawValue));
			Assert.Equal(3, renewal.GetCardData("IronManModel38TonyStark").cost);
			Assert.Equal(2100, renewal.EndTime.ToDateTime(DrasaBex.Timezone.UTC).Year);
		}

		[Fact]
		public void AIPracticeTakesASampleDeckOfTheLeaderElseAnyOther()
		{
			var decks = DB.InitialDeckDataRepository;
			Assert.Equal("LokiLaufeyson", decks.Get("SampleDeck3").LeaderCard);
			Assert.Null(decks.Get("NoSuchDeck"));

			var lokiDeck = decks.GetAIPracticeDeck("LokiLaufeyson");
			Assert.Equal("Trickster", lokiDeck.DeckName);
			Assert.Equal(30, lokiDeck.Cards.Count);
			// A leader without a sample deck of its own still gets one of the four sample decks.
			Assert.Contains(decks.GetAIPracticeDeck("ThanosWithInfinityGauntlet").DeckName, new[] { "Heroes", "Asgard", "Trickster", "Hel" });
		}

		[Fact]
		public void MissingDataFileLeavesTheRepositoryEmpty()
		{
			// A path that holds no data files: the repository loads nothing and LoadEncodedJson
			// gives null instead of throwing.
			BundleResources.LocalPath = Path.Combine(Path.GetTempPath(), "no-bundle-resources");
			var tips = new TipSentenceDataRepository();
			Assert.Empty(tips.GetAllKeys());
			Assert.Null(BundleResources.LoadEncodedJson<object>("Data/TipSentenceData"));
		}

		[Fact]
		public void CensoredWordsRefuseNicknamesAndMaskChat()
		{
			var censored = DB.CensoredWordDataRepository;
			Assert.True(censored.IsCensoredName("TheAdmin"));      // a nick word anywhere in the name
			Assert.True(censored.IsCensoredName("nano"));          // a word of a character name, less its not-character words
			Assert.False(censored.IsCensoredName("spray"));
			Assert.False(censored.IsCensoredName("Player"));
			// Each masked word becomes one asterisk per letter: the four letters of "damn" become
			// "****" and the rest of the line is kept.
			Assert.Equal("**** it", censored.GetCensoredChat(ClientMV.Localization.Language.English, "damn it"));
		}
	}
}
