using ClientMV;
using Melvezo;
using UnityEngine;
using Xunit;

namespace Tests.Screens
{
	[Collection("Engine")]
	public class PlayerPrefsModuleTest
	{
		/// <summary>
		/// Dropping every module and registering a new one stands for the next run, so only saved
		/// values come back.
		/// </summary>
		private static PlayerPrefsModule Register()
		{
			GameSystem.UnregisterAllModules();
			GameSystem.RegisterModule(new PlayerPrefsModule());
			return GameSystem.FindModule<PlayerPrefsModule>();
		}

		// The screens' settings: a value changed WithoutSave is lost unless saved, a saved one comes back on the next run,
		// and ResetPlayerPrefsMessage (new user, as StartSceneModule sends it) wipes them.
		[Fact]
		public void SavedValuesSurviveAndResetWipesThem()
		{
			GameSystem.Cleanup();
			GameSystem.Initialize();
			PlayerPrefs.DeleteAll();

			PlayerPrefsModule prefs = Register();
			Assert.True(prefs.SetIntWithoutSave("guild_last_chat_id", 7));
			// Setting the same value again reports that nothing changed.
			Assert.False(prefs.SetIntWithoutSave("guild_last_chat_id", 7));
			// The value was never saved, so the next run reads the default.
			Assert.Equal(0, Register().GetInt("guild_last_chat_id", 0));

			prefs = Register();
			Assert.True(prefs.SaveBoolIfChanged("Infinity_Skip_Popup", true));
			prefs.SetSpecialMissionUnlocked(true, 3);
			prefs = Register();
			Assert.True(prefs.GetBool("Infinity_Skip_Popup"));
			Assert.Null(prefs.GetSpecialMissionUnlock());
			Assert.Equal(3, prefs.GetSpecialMissionHardUnlock());

			new PlayerPrefsModule.ResetPlayerPrefsMessage().Dispatch();
			Assert.False(Register().HasKey("Infinity_Skip_Popup"));
			GameSystem.Cleanup();
		}
	}
}
