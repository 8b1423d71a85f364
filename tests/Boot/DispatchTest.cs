/*
 * Tests that GameSystem delivers dispatched messages to [Handler] methods of registered modules,
 * fills [Injection] fields, builds [Part] fields for objects registered on a cord, and sends a
 * request's reply back only to the asker. Each test calls Cleanup and Initialize first and Cleanup
 * last, and the "Engine" collection keeps xUnit from running these tests in parallel with the
 * others in that collection.
 */
using Melvezo;
using Xunit;

namespace Tests.Boot
{
	[Collection("Engine")]
	public class DispatchTest
	{
		private class Ping : MessageBase
		{
			public int Value;
		}

		private class Target : Module
		{
			public int Received;

			[Handler]
			private void OnPing(Ping msg)
			{
				Received += msg.Value;
			}
		}

		private class User : Module
		{
			[Injection] public Target Target;
		}

		private class Sum : RequestBase
		{
			public int A;
			public int B;
			[Reply] public int Result;
		}

		private class Adder : Module
		{
			[RequestHandler]
			private void OnSum(Sum req)
			{
				req.Result = req.A + req.B;
				req.Reply();
			}
		}

		private class Asker
		{
			public int Answer;

			[ReplyHandler]
			private void OnSum(Sum req)
			{
				Answer = req.Result;
			}
		}

		// An entity whose [Part] field holds its own type.
		private class Node : EntityBase
		{
			[Part] public Node Next;

			protected override void OnCleanup()
			{
			}
		}

		private class Holder
		{
			[Part] public Node Head;
		}

		private class WorkerCord : Cord
		{
		}

		[Fact]
		public void DispatchedMessageReachesHandlerAndInjectionIsFilled()
		{
			GameSystem.Cleanup();
			GameSystem.Initialize();
			var target = new Target();
			var user = new User();
			GameSystem.RegisterModule(target);
			GameSystem.RegisterModule(user);

			Assert.True(new Ping { Value = 3 }.Dispatch());
			// A dispatch given this string reaches no handler and returns false, so Received stays
			// at 3.
			Assert.False(new Ping { Value = 5 }.Dispatch("elsewhere"));
			Assert.Equal(3, target.Received);
			Assert.Same(target, user.Target);
			Assert.Same(target, GameSystem.FindModule<Target>());

			// an object registered on a cord gets its parts built, also when the part's type holds itself
			var holder = new Holder();
			// Holder's Head is a Node whose own part is typed Node, and building it still
			// finishes.
			new WorkerCord().RegisterObject(holder);
			Assert.NotNull(holder.Head);

			GameSystem.UnregisterAllModules();
			// Once all modules are unregistered, nothing handles Ping and Dispatch returns false.
			Assert.False(new Ping { Value = 1 }.Dispatch());
			GameSystem.Cleanup();
		}

		[Fact]
		public void RequestReachesRequestHandlerAndReplyReachesTheAsker()
		{
			GameSystem.Cleanup();
			GameSystem.Initialize();
			GameSystem.RegisterModule(new Adder());
			var asker = new Asker();
			var other = new Asker();
			GameSystem.RegisterObject(asker);
			GameSystem.RegisterObject(other);

			// 2 + 5 gives 7; the reply reaches only the asker passed to Request, so the other
			// registered Asker keeps 0.
			Assert.True(new Sum { A = 2, B = 5 }.Request(asker));
			Assert.Equal(7, asker.Answer);
			Assert.Equal(0, other.Answer);

			GameSystem.UnregisterObject(other);
			GameSystem.UnregisterObject(asker);
			GameSystem.UnregisterAllModules();
			GameSystem.Cleanup();
		}
	}
}
