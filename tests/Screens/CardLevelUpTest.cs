using System;
using ClientMV;
using ClientMV.Data;
using EvtaRel;
using GameServer;
using IxmeZa;
using SELRINOR.Network;
using Tests.Network;
using Xunit;

namespace Tests.Screens
{
	// The deck editor's level-up without presentation (CardLevelUpModule.RequestCustomCardLevelUp, also sent by the random
	// box presentation) goes through CardModule.LevelUp as the server's Card.LevelUp and answers OnSuccess / OnFailure.
	// What a level-up costs comes from the client's own table (Data/CardLevelUpData). The popup's RequestCardLevelUp
	// first reads the user level table (Data/UserLevelExpData), which the project lacks.
	[Collection("Engine")]
	public class CardLevelUpTest
	{
		private const string Card = "IronManModel38TonyStark";

		public CardLevelUpTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		/// <summary>
		/// Gives the user goldShort gold less than the level 1 price. Returns true if OnSuccess was
		/// called and false if OnFailure was.
		/// </summary>
		private static bool? LevelUp(int goldShort, out ServerDataModule data)
		{
			CardRarity rarity = DB.CardDataRepository.GetCardData(Card).rarity;
			int copies = DB.CardLevelUpRepository.GetRequiredCount(rarity, 1);
			int gold = DB.CardLevelUpRepository.GetRequiredGold(rarity, 1);
			// A zero price in the table would let the refusal test pass for the wrong reason.
			Assert.True(copies > 0 && gold > 0, "the table gives no level 1 cost");
			var user = new UserState(7, "tester", 5);
			long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			// Exactly the copies the table asks for.
			user.Document.Add(UserState.CardTypeId, Card, 1, copies, now, now); // CardRow: level, extra, times
			user.SetMoney("Gold", gold - goldShort, 0);
			// The server charges the same price as the client's table, so both sides agree.
			user.SetCardLevelUpCost(Card, 1, copies, gold);
			data = new ServerDataModule();
			using (var net = new Connected(user, data, new CardModule(), new CardLevelUpModule()))
			{
				// C# does not allow an out parameter inside a lambda, so the lambda uses a copy.
				var server = data;
				net.PumpUntil(() => server.User != null);
				bool? leveled = null;
				new CardLevelUpModule.RequestCustomCardLevelUp { CardName = Card, Level = 1, OnSuccess = exp => leveled = true, OnFailure = () => leveled = false }.Dispatch();
				net.PumpUntil(() => leveled != null);
				return leveled;
			}
		}

		[Fact]
		public void LevelUpTakesItsCostAndTheNewLevelComesBack()
		{
			Assert.True(LevelUp(0, out ServerDataModule data));
			var card = data.User.Card.ReadByKey(CardName.FromRawValue(Card));
			// Level 2 with extra 0: the level-up used up all the copies.
			Assert.Equal(new[] { 2, 0 }, new[] { card.level, card.extra });
			Assert.Equal(0, data.User.Money.ReadByKey(MoneyType.Gold).free);
		}

		// one gold short of the table's price: refused, nothing changes
		[Fact]
		public void LevelUpWithoutEnoughGoldIsRefused()
		{
			Assert.False(LevelUp(1, out ServerDataModule data));
			Assert.Equal(1, data.User.Card.ReadByKey(CardName.FromRawValue(Card)).level);
			// The gold stays at the price minus one.
			Assert.Equal(DB.CardLevelUpRepository.GetRequiredGold(DB.CardDataRepository.GetCardData(Card).rarity, 1) - 1, data.User.Money.ReadByKey(MoneyType.Gold).free);
		}
	}
}
