using System;
using System.Collections;
using System.IO;
using ClientMV.AssetBundle;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Sound;
using DarkTonic.MasterAudio;
using IxmeZa;
using Melvezo;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.StandIn;
using UnityEngine.Timeline;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Media
{
	// Faults the media sweep mended, one test each.
	[Collection("Engine")]
	public class MediaSweepTest
	{
		private static void Frames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				EngineLoop.Step();
				GameSystem.Update();
				GameSystem.EndFrame();
			}
		}

		// A card's asset comes from the card's own bundle; the Dummy card's bundle is only the last fallback.
		[Fact]
		public void CardAssetLoadsFromTheCardsOwnBundle()
		{
			string root = Path.Combine(Path.GetTempPath(), "r22M-bundles-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "carddata", "spidermanpeterparker"));
			Directory.CreateDirectory(Path.Combine(root, "carddata", "dummy"));
			File.WriteAllText(Path.Combine(root, "carddata", "spidermanpeterparker", "viewData.txt"), "spider-man");
			File.WriteAllText(Path.Combine(root, "carddata", "dummy", "viewData.txt"), "dummy");
			try
			{
				EngineLoop.Start("Media", "CardAsset");
				GameSystem.Cleanup();
				GameSystem.Initialize();
				GameSystem.Config.Set(AssetBundleModule.BUNDLE_PATH_CONFIG_KEY, root);
				GameSystem.RegisterModule(new AssetBundleModule());
				BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
				DB.PostAssetBundleInit();

				TextAsset found = null;
				IEnumerator Load()
				{
					var load = WaitFor.Return(AssetBundleManager.LoadCardAssetAsync<TextAsset>("SpiderManPeterParker", "viewData"));
					yield return load;
					found = load.Value;
				}
				Chore.Execute(Load);
				Frames(10);

				Assert.Equal("spider-man", found?.text);
			}
			finally
			{
				GameSystem.UnregisterAllModules();
				GameSystem.Cleanup();
				Directory.Delete(root, true);
			}
		}

		// The language chosen (saved as "TargetLanguage" by the language popup and the test menu) is the one the next start uses.
		[Fact]
		public void SavedLanguageIsUsedAtTheNextStart()
		{
			PlayerPrefs.SetInt("TargetLanguage", (int)Language.Korean);
			try
			{
				EngineLoop.Start("Media", "Language");
				GameSystem.Cleanup();
				GameSystem.Initialize();
				BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
				GameSystem.RegisterModule(new AssetBundleModule());

				Assert.Equal(Language.Korean, DB.LocalizationDataRepository.TargetLanguage);
				Assert.Equal("어벤져스", "Text/Synergy/Avengers".TranslateText());
			}
			finally
			{
				PlayerPrefs.DeleteKey("TargetLanguage");
				DB.LocalizationDataRepository.TargetLanguage = Language.English;
				GameSystem.UnregisterAllModules();
				GameSystem.Cleanup();
			}
		}

		// A timeline's sound clip plays its sound groups through SoundModule when the timeline reaches it.
		[Fact]
		public void TimelineSoundClipPlaysItsSoundGroup()
		{
			try
			{
				EngineLoop.Start("Media", "TimelineSound");
				GameSystem.Cleanup();
				GameSystem.Initialize();
				GameSystem.RegisterModule(new SoundModule());
				var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
				var clip = (SoundPlayableClip)timeline.CreateTrack<SoundPlayableTrack>(null, "Sound").CreateClip<SoundPlayableClip>().asset;
				clip.template.SoundGroupInfo.Add(new SoundTagInfo { SType = SoundType.Timeline, SoundGroupName = "Fx_r22M_Timeline" });
				var director = new GameObject("Timeline", typeof(PlayableDirector)).GetComponent<PlayableDirector>();
				director.playableAsset = timeline;

				director.Play();
				Frames(3);

				Assert.Contains("Fx_r22M_Timeline", MasterAudio.PlayedSounds);
			}
			finally
			{
				GameSystem.UnregisterAllModules();
				GameSystem.Cleanup();
			}
		}
	}
}
