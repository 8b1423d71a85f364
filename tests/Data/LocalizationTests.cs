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
			// Cleanup first, so that Boot starts with no modules left by another test.
			Host.Program.Boot(null);
			EngineLoop.Step();
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;

			var repository = new LocalizationDataRepository();
			// With no language chosen, the English text is returned.
			Assert.Equal("Avengers", repository.TranslateText("Text/Synergy/Avengers"));

			repository.TargetLanguage = Language.Korean;
			Assert.Equal("어벤져스", repository.TranslateText("Text/Synergy/Avengers"));
			Assert.Equal(string.Empty, repository.TranslateText("Text/NoSuchKey"));
			// A null key gives null, unlike an unknown key, which gives the empty string.
			Assert.Null(repository.TranslateText(null));
			EngineLoop.Quit();
		}

		// A sheet column that is neither a language nor a meta type (a note) does not shift the texts and meta that follow it.
		[Fact]
		public void TextsAndMetaStayUnderTheirOwnHeaderPastAnUnknownColumn()
		{
			var data = new LocalizationData(true);
			// The header is Key, an unknown Note column, two languages, and the Comment meta
			// column. Rows are tab-separated and end in CRLF.
			data.LoadDB("Key\tNote\tEnglish\tKorean\tComment\r\nText/A\tnew\tHello\t안녕\tgreeting");
			Assert.Equal("Hello", data.GetFromDB(Language.English, "Text/A"));
			Assert.Equal("안녕", data.GetFromDB(Language.Korean, "Text/A"));
			Assert.Equal("greeting", data.GetFromMetaDB("Text/A", LocalizeMataType.Comment));
		}
	}
}
