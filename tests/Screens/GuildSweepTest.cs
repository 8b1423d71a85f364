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
using ZenviRen;
using ZenviRen.ReddotIndicator;
using ClientMV.ReddotIndicator;

namespace Tests.Screens
{
	// Faults found sweeping the guild screens (GuildSceneModule, registered by the guild scene) on the game-server stand-in.
	[Collection("Engine")]
	public class GuildSweepTest
	{
		private readonly World world = new World();

		public GuildSweepTest()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
		}

		// a member without a card request is marked that a card may be requested (the call ReddotController answers after a
		// request or when its time runs out); entering the guild screen clears the mark (RemoveGuildMenuReddotOnEnter)
		[Fact]
		public void EnteringTheGuildClearsTheCardRequestableMark()
		{
			var alice = new UserState(1, "alice", 15, world);
			world.AddGuild("guild_1", "Knights", alice);
			var data = new ServerDataModule();
			var reddot = new ReddotIndicatorModule();
			using (var net = new Connected(alice, data, new PlayerPrefsModule(), new ShopModule(), new MailModule(), new CardModule(),
				new CollectionModule(), new EventNewsModule(), new DeckModule(), new GuildModule(), reddot, new ReddotController()))
			{
				net.PumpUntil(() => data.User != null);
				new LoginModule.LoginSuccessMessage().Dispatch();
				new ReddotMessage.UpdateGuildCardRequestReddotCall().Dispatch();
				Assert.True(reddot.GetContentStatus(IndicatorData.GuildCardRequestable));
				GameSystem.DynamicRegisterModule("MoneyModule");
				GameSystem.DynamicRegisterModule("GuildSceneModule");
				Assert.False(reddot.GetContentStatus(IndicatorData.GuildCardRequestable));
			}
		}
	}
}
