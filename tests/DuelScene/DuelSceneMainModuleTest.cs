using System.Collections.Generic;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using Melvezo;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.DuelScene
{
	[Collection("Engine")]
	public class DuelSceneMainModuleTest
	{
		class Shown : PresentationMessageBase
		{
			public string Name;
		}

		class TwoStepShot : PresentationShotBase
		{
			public TwoStepShot(float gap)
			{
				// The first message and the input block share the current time. The duration then
				// grows by gap, so the second pair plays gap seconds later.
				messages.Add(duration, new Shown { Name = "first" });
				messages.Add(duration, new DuelSceneMainModule.SetInputBlockMessage { InputBlock = true });
				duration += gap;
				messages.Add(duration, new Shown { Name = "second" });
				messages.Add(duration, new DuelSceneMainModule.SetInputBlockMessage { InputBlock = false });
			}
		}

		class Receiver
		{
			public readonly List<string> Got = new List<string>();

			[Handler]
			void OnShown(Shown msg)
			{
				Got.Add(msg.Name);
			}
		}

		// With the duel scene's main module registered, a shot queued for the presentation plays on the engine's frames:
		// its messages reach the scene's handlers when enough frames have passed, and the module blocks input meanwhile.
		[Fact]
		public void QueuedShotPlaysOnTheFrameLoop()
		{
			// Clearing and booting afresh keeps modules and objects from earlier tests from
			// receiving the messages or blocking input.
			GameSystem.Cleanup();
			Host.Program.Boot(null);
			Scheduler.Clear();
			var main = new DuelSceneMainModule();
			GameSystem.RegisterModule(main);
			var receiver = new Receiver();
			GameSystem.RegisterObject(receiver);

			Scheduler.Add(new TwoStepShot(0.5f));
			// Two steps let the messages at the shot's start reach the receiver. The second
			// message is not due yet.
			EngineLoop.Step();
			EngineLoop.Step();
			Assert.Equal(new[] { "first" }, receiver.Got);
			Assert.True(main.IsInputBlocked);

			// 40 frames at 1/60 s is about 0.67 s, which is past the 0.5 s gap.
			for (var i = 0; i < 40; i++)
			{
				EngineLoop.Step();
			}
			Assert.Equal(new[] { "first", "second" }, receiver.Got);
			Assert.False(main.IsInputBlocked);

			GameSystem.UnregisterModule(main);
			GameSystem.Cleanup();
		}
	}
}
