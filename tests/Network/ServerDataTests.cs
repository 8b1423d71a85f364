using System.Collections.Generic;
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
			user.AddCard("Card_A", 1);
			var data = new ServerDataModule();
			using (var net = new Connected(user, data))
			{
				net.PumpUntil(() => data.User != null);
				bool answered = false;
				net.Rpc.Deck.AddDeckAsync("Second", LeaderName.FromRawValue("Leader_A"), new List<CardName> { CardName.FromRawValue("Card_A") }, r => answered = true, e => Assert.Fail(e.msg));
				net.PumpUntil(() => answered);

				Assert.Equal("Second", data.User.Deck.ReadAll()[0].deckName);
			}
		}
	}
}
