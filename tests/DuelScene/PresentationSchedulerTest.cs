using System.Collections.Generic;
using ClientMV.Presentation;
using Melvezo;
using Xunit;

namespace Tests.DuelScene
{
	[Collection("Engine")]
	public class PresentationSchedulerTest
	{
		class Step : PresentationMessageBase
		{
			public string Name;
		}

		// A shot as the duel scene's shots are built: messages put on its timeline, then a sub-shot appended after them.
		class SampleShot : PresentationShotBase
		{
			public SampleShot(string prefix, float length, PresentationShotBase next = null)
			{
				// Each shot's timeline starts at the shot's current duration. With length 1, start
				// is at 0 and end at 1; the duration then stays 1.
				messages.Add(duration, new Step { Name = prefix + "start" });
				duration += length;
				messages.Add(duration, new Step { Name = prefix + "end" });
				if (next != null)
				{
					// Appended once the shot's own messages are on its timeline, so the sub-shot's
					// messages fall after them: "b." plays from 1 to 2.
					Append(next);
				}
			}
		}

		class Receiver
		{
			public readonly List<string> Got = new List<string>();

			[Handler]
			void OnStep(Step msg)
			{
				Got.Add(msg.Name);
			}
		}

		/// <summary>
		/// Every test starts from a cleaned, freshly booted system. Clearing the scheduler drops
		/// shots that an earlier test left queued.
		/// </summary>
		static Receiver Start()
		{
			GameSystem.Cleanup();
			Host.Program.Boot(null);
			Scheduler.Clear();
			Scheduler.Register();
			var receiver = new Receiver();
			GameSystem.RegisterObject(receiver);
			return receiver;
		}

		// The scheduler hands each message of a queued shot to the scene's [Handler]s when the frames have reached its
		// time, in timeline order; an appended sub-shot plays after the shot's own messages.
		[Fact]
		public void ShotMessagesReachHandlersInOrderAsFramesPass()
		{
			var receiver = Start();
			Scheduler.Add(new SampleShot("a.", 1f, new SampleShot("b.", 1f)));
			Scheduler.Add(new SampleShot("c.", 0.5f));

			// Frame time adds up to 0.1, 1.1, 2.1 and then 2.6. Shot "c." is queued behind "a."
			// and its 1 s sub-shot, so it starts at 2 and ends at 2.5.
			Scheduler.Update(0.1f);
			Assert.Equal(new[] { "a.start" }, receiver.Got);
			Scheduler.Update(1f);
			Assert.Equal(new[] { "a.start", "a.end", "b.start" }, receiver.Got);
			Scheduler.Update(1f);
			Assert.Equal(new[] { "a.start", "a.end", "b.start", "b.end", "c.start" }, receiver.Got);
			Scheduler.Update(0.5f);
			Assert.Equal("c.end", receiver.Got[receiver.Got.Count - 1]);
			Scheduler.Unregister();
		}

		// Skip dispatches a time jump that the registered scheduler handles: messages due within the jump come at once.
		[Fact]
		public void SkipBringsPendingMessagesForward()
		{
			var receiver = Start();
			Scheduler.Add(new SampleShot("a.", 10f));
			Scheduler.Update(0.1f);
			Assert.Equal(new[] { "a.start" }, receiver.Got);

			// The jump of 10 covers the rest of a.end's wait. The 0.1 and 0.01 of frame time alone
			// come nowhere near 10.
			Scheduler.Skip(10f);
			Scheduler.Update(0.01f);
			Assert.Equal(new[] { "a.start", "a.end" }, receiver.Got);
			Scheduler.Unregister();
		}
	}
}
