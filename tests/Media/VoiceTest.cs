using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Localization;
using ClientMV.Sound;
using DarkTonic.MasterAudio;
using EvtaRel.Duel;
using IxmeZa;
using Melvezo;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Media
{
	// A leader's voice: the n-th line of a speech kind (LeaderSpeechData, translated into the chosen language) goes
	// with the sound group "<leader>_<kind>_<n>"; the all-out-attack speech shows the line, lasts as long as the
	// sound, and plays it. A duel type whose VoiceOptionData turns the voices off, or a kind the leader's template
	// does not allow, gives no voice.
	[Collection("Engine")]
	public class VoiceTest
	{
		[Fact]
		public void SpeechShowsTheLineOfItsSoundAndPlaysIt()
		{
			GameSystem.Cleanup();
			Host.Program.Boot(null);
			EngineLoop.Step();
			BundleResources.LocalPath = System.AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var localization = DB.LocalizationDataRepository;
			localization.RegisterText("Text/LeaderSpeech/PlayerMale01/MatchWin", "이겼다/또 이겼다", Language.Korean);
			localization.RegisterText("Text/LeaderSpeech/PlayerMale01/StartOfTurn", "간다", Language.Korean);
			// Set to Korean so the speech reads the registered text. Finally sets it back to
			// English.
			localization.TargetLanguage = Language.Korean;
			try
			{
				new SoundModule().LoadSoundGroups("UsedInDuel", new[] { "PlayerMale01_MatchWin_1" });
				// The clip's length of 2.5 s becomes the speech duration asserted below.
				MasterAudio.GetAllVariationsOfGroup("PlayerMale01_MatchWin_1")[0].VarAudio.clip = new AudioClip { length = 2.5f };

				var speech = new AllOutAttackCharacterVoiceSpeech("PlayerMale01", true, VoiceHelper.VoiceType.Win, 1);
				Assert.Equal("또 이겼다", speech.SpeechContents);
				Assert.Equal(2.5f, speech.SpeechDuration);
				speech.PlayVoice();
				Assert.Contains("PlayerMale01_MatchWin_1", MasterAudio.PlayedSounds);

				// In a Replay duel, VoiceOptionData turns the voices off. There is no speech, and
				// the sound index is -1.
				var replay = new AllOutAttackCharacterVoiceSpeech("PlayerMale01", true, VoiceHelper.VoiceType.Win, DuelType.Replay);
				Assert.False(replay.HasSpeech());
				Assert.Equal(-1, replay.SoundIndex);
				// StartOfTurn has text registered, but the leader's template does not allow it, so
				// nothing plays.
				Assert.Equal(-1f, VoiceHelper.PlayVoice("PlayerMale01", VoiceHelper.VoiceType.StartOfTurn));
			}
			finally
			{
				// Reset before Quit, so later tests in the collection read English.
				localization.TargetLanguage = Language.English;
				EngineLoop.Quit();
			}
		}
	}
}
