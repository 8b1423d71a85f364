using System;
using ClientMV.Localization;
using IxmeZa;
using Melvezo;
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Data
{
	[Collection("Engine")]
	public class LocalizationTests
	{
		// The repository reads the shipped localization patch (the base DB is a Unity resource, which the stand-in
		// does not load): a key translates into the chosen language, an unknown key gives empty text.
		[Fact]
		public void KeyTranslatesIntoTheChosenLanguageAndAnUnknownKeyGivesEmptyText()
		{
			GameSystem.Cleanup();
			Host.Program.Boot(null);
			EngineLoop.Step();
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;

			var repository = new LocalizationDataRepository();
			Assert.Equal("Avengers", repository.TranslateText("Text/Synergy/Avengers"));

			repository.TargetLanguage = Language.Korean;
			Assert.Equal("어벤져스", repository.TranslateText("Text/Synergy/Avengers"));
			Assert.Equal(string.Empty, repository.TranslateText("Text/NoSuchKey"));
			Assert.Null(repository.TranslateText(null));
			EngineLoop.Quit();
		}
	}
}
