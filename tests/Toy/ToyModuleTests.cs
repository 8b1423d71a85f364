using Melvezo;
using TapjoyUnity;
using WELVIVIK;
using Xunit;

namespace Tests.ToySignIn
{
	// ToyModule (sign-in, push) joined to the TOY SDK and Tapjoy stand-ins through its own handlers.
	[Collection("Engine")]
	public class ToyModuleTests
	{
		private class LoginWatcher
		{
			public ToyModule.LoginFinished Finished;

			[Handler]
			private void OnLoginFinished(ToyModule.LoginFinished msg)
			{
				Finished = msg;
			}
		}

		private class SignOut : INPListener
		{
			public void OnResult(NPResult npResult)
			{
			}
		}

		[Fact]
		public void PushTokenArrivesAndIsHandedToTheGame()
		{
			GameSystem.Cleanup();
			GameSystem.Initialize();

			GameSystem.RegisterModule(new ToyModule());

			Assert.False(string.IsNullOrEmpty(Tapjoy.DeviceToken));
			GameSystem.UnregisterAllModules();
			GameSystem.Cleanup();
		}

		[Fact]
		public void SignInThroughTheStandInReachesTheLoginResultHandler()
		{
			GameSystem.Cleanup();
			GameSystem.Initialize();
			// Starts from a signed-out account, so the result checked comes from this sign-in.
			NPAccount.Instance.Logout(new SignOut());
			var toy = new ToyModule();
			GameSystem.RegisterModule(toy);
			var watcher = new LoginWatcher();
			GameSystem.RegisterObject(watcher);

			new ToyModule.StartToy().Dispatch();

			// Read straight after Dispatch with no pumping, so the handler must already have run;
			// a null Finished throws here.
			Assert.True(watcher.Finished.Success);
			Assert.Equal(ToyModule.AuthStep.Login, watcher.Finished.Step);
			Assert.True(toy.IsLogined);
			Assert.False(string.IsNullOrEmpty(toy.Npsn));
			GameSystem.UnregisterObject(watcher);
			GameSystem.UnregisterAllModules();
			GameSystem.Cleanup();
		}
	}
}
