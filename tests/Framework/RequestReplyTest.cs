using System;
using System.Collections;
using System.Threading;
using Melvezo;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Framework
{
	[Collection("Engine")]
	public class RequestReplyTest
	{
		// Runs frames until done() or about five seconds (the answer comes from another thread).
		private static void StepUntil(Func<bool> done)
		{
			// 500 rounds of 10 ms come to about five seconds.
			for (int i = 0; i < 500 && !done(); ++i)
			{
				EngineLoop.Step();
				Thread.Sleep(10);
			}
		}

		// As StartSceneModule loads the server list: a chore sends HttpModule.LoadRequest and waits with WaitFor.Reply;
		// the game's HttpModule (registered by the bootstrap) handles it in its own chore and replies, and the waiting
		// chore resumes inside Reply(), while the reply's Data is still there.
		[Fact]
		public void WaitingChoreGetsHttpModuleReply()
		{
			using (var server = new LocalHttpServer("{\"Ios\":[]}"))
			{
				GameSystem.Cleanup();
				Host.Program.Boot(null);
				EngineLoop.Step();
				Assert.NotNull(GameSystem.FindModule<HttpModule>());

				string loaded = null;
				bool replied = false;
				IEnumerator LoadServerList()
				{
					var req = new HttpModule.LoadRequest { WebPath = server.Url + "servers.json", WriteCache = false };
					yield return WaitFor.Reply(req);
					replied = true;
					// Data is read at once on resume, while the reply still holds it.
					loaded = req.Success ? req.UTF8StringData : null;
				}

				Chore chore = Chore.Execute(LoadServerList);
				// Execute runs the chore only to its first yield, so it is waiting here.
				Assert.False(replied);
				StepUntil(() => chore.IsDone);

				Assert.True(replied);
				Assert.Equal("{\"Ios\":[]}", loaded);
				EngineLoop.Quit();
			}
		}
	}
}
