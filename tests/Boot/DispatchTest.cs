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
			Assert.False(new Ping { Value = 5 }.Dispatch("elsewhere"));
			Assert.Equal(3, target.Received);
			Assert.Same(target, user.Target);
			Assert.Same(target, GameSystem.FindModule<Target>());

			GameSystem.UnregisterAllModules();
			Assert.False(new Ping { Value = 1 }.Dispatch());
			GameSystem.Cleanup();
		}
	}
}
