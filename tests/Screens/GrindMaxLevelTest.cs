using System;
using ClientMV;
using ClientMV.Data;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	// The deck editor's card detail popup offers a max-level card's extra copies to decompose (SelectDecomposePopup); the
	// deck editor (DeckEditorSceneModule) sends them by CardModule.GrindMaxLevelCard, the server's Card.GrindMaxLevel, and
	// on its answer pops the GRIND_REWARD receipt (MailModule.PopRewards) to show. Max level 5 and 10 RareParticle a copy
	// are the stand-in's values (SetCardMaxLevelGrind).
	[Collection("Engine")]
	public class GrindMaxLevelTest
	{
		private const string Card = "IronManModel38TonyStark";

		/// <summary>
		/// Grinds 2 of 3 extra copies of a card at the given level. Returns whether the client's
		/// callback ran. popped is the receipt's count, or 0 when refused.
		/// </summary>
		private static bool Grind(int level, out ServerDataModule data, out int popped)
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 5);
			user.AddCard(Card, level);
			user.AddCards(new System.Collections.Generic.List<string> { Card }, 3);
			user.SetCardMaxLevelGrind(Card, 5, "RareParticle", 10);
			data = new ServerDataModule();
			var mail = new MailModule();
			bool ground = false;
			popped = 0;
			using (var net = new Connected(user, data, mail, new CardModule()))
			{
				var server = data;
				net.PumpUntil(() => server.User != null);
				// Asks for 2 of the 3 copies. On success 1 copy stays and 2 × 10 = 20 RareParticle
				// come in.
				GameSystem.FindModule<CardModule>().GrindMaxLevelCard(CardName.FromRawValue(Card), 2, () => ground = true);
				bool fenced = false; // answered after any request sent before it
				// A refusal calls no callback, so without this fence a refused grind would be
				// pumped until the timeout.
				net.Rpc.Card.AddSeenAsync(new System.Collections.Generic.List<CardName>(), r => fenced = true, e => fenced = true);
				net.PumpUntil(() => fenced);
				popped = ground ? mail.PopRewards("GRIND_REWARD", 1)[0].Count : 0;
			}
			return ground;
		}

		[Fact]
		public void GrindingAMaxLevelCardsCopiesTakesThemAndGivesParticles()
		{
			Assert.True(Grind(5, out ServerDataModule data, out int popped));
			Assert.Equal(1, data.User.Card.ReadByKey(CardName.FromRawValue(Card)).extra);
			Assert.Equal(20, data.User.Money.ReadByKey(MoneyType.RareParticle).free);
			Assert.Equal(20, popped);
		}

		// a card below its max level is refused: its copies stay and no particles come in
		[Fact]
		public void GrindingACardBelowMaxLevelIsRefused()
		{
			Assert.False(Grind(4, out ServerDataModule data, out _));
			Assert.Equal(3, data.User.Card.ReadByKey(CardName.FromRawValue(Card)).extra);
			Assert.Null(data.User.Money.ReadByKey(MoneyType.RareParticle));
		}
	}
}
