/*
 * ServerDataModule kept up to date by a Connected session. The login resync copies the server
 * user's id, name, level, money and cards into data.User, and a change made by a later request
 * comes back as a patch on the same tables. Each test waits for data.User before reading it.
 */
using System.Collections.Generic;
using ClientMV;
using ClientMV.Protocol;
using EvtaRel;
using GameServer;
using SELRINOR.Network;
using Xunit;

namespace Tests.Network
{
	[Collection("Engine")]
	public class ServerDataTests
	{
		[Fact]
		public void LoginResyncFillsServerData()
		{
			var user = new UserState(7, "tester", 3);
			user.SetMoney("Gold", 1200, 30);
			user.AddCard("Card_A", 2);
			var data = new ServerDataModule();
			using (var net = new Connected(user, data))
			{
				net.PumpUntil(() => data.User != null);

				Assert.Equal(7, data.UserId);
				Assert.Equal("tester", data.UserName);
				Assert.Equal(3, data.User.LevelAndExp.TryRead().level);
				Assert.Equal(1200, data.User.Money.ReadByKey(MoneyType.Gold).free);
				Assert.Equal(2, data.User.Card.ReadByKey(CardName.FromRawValue("Card_A")).level);
			}
		}

		[Fact]
		public void ChangeMadeByARequestComesBackAsAPatch()
		{
			var user = new UserState(7, "tester", 3);
			user.AddCardBox("Box_A", new Dictionary<string, int> { { "Card_A", 3 } }, 1);
			var data = new ServerDataModule();
			var cardBox = new CardBoxModule();
			using (var net = new Connected(user, data, cardBox))
			{
				net.PumpUntil(() => data.User != null);
				bool answered = false;
				// The row is read right after the callback, so the test relies on the patch being
				// applied by the time answered is set.
				cardBox.WriteAutoResetRarity("Box_A", CardRarity.Epic, () => answered = true);
				net.PumpUntil(() => answered);

				Assert.Equal(CardRarity.Epic, data.User.CardBox.ReadByKey("Box_A").autoResetRarity);
			}
		}
	}
}
