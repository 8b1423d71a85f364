using System;
using System.Collections.Generic;
using ClientMV.Data;
using ClientMV.Sound;
using DarkTonic.MasterAudio;
using IxmeZa;
using Melvezo;
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Media
{
	// Faults the sound and localization sweep mended, one test each.
	[Collection("Engine")]
	public class SoundLocalizationSweepTest
	{
		// The player leaders' win lines and the lines of their voice pool (LeaderSpeechData keys) are in the shipped
		// localization patch: without them the result screen's win voice and the pool voice (deck editor, stage start) stayed silent.
		[Fact]
		public void PlayerLeaderSaysItsWinLineAndAPoolLine()
		{
			// Cleanup before Boot, so no module of an earlier test stays registered.
			GameSystem.Cleanup();
			Host.Program.Boot(null);
			EngineLoop.Step();
			// LocalPath is set before the DB init calls that load the game data, so they read from
			// the test's output folder.
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			try
			{
				new SoundModule().PreloadVoices(new List<string> { "PlayerMale01" });

				// PlayVoice gives -1 when no voice plays.
				Assert.NotEqual(-1f, VoiceHelper.PlayVoice("PlayerMale01", VoiceHelper.VoiceType.TURN_WIN));
				Assert.Contains("PlayerMale01_MatchWin_0", MasterAudio.PlayedSounds);
				var selected = VoiceHelper.SelectFromVoicePool("PlayerMale01");
				Assert.NotEmpty(VoiceHelper.GetExactVoiceScript(selected.LeaderName, selected.VoiceType, selected.VoiceIndex));
			}
			finally
			{
				// In finally, so a failed assert does not leave the loop running for the next test
				// in the collection.
				EngineLoop.Quit();
			}
		}
	}
}
