/*
 * Media tests driven through the engine loop. Each test starts or boots the engine, gives
 * GameSystem only the modules it needs, advances time with Frames or EngineLoop.Step, and then
 * checks the outcome. The tests share global GameSystem, PlayerPrefs and Resources.Folder state,
 * so each finally block undoes what its test set up. The Engine collection keeps them from running
 * alongside the other engine-bound tests.
 */
using System;
using System.Collections;
using System.IO;
using ClientMV.AssetBundle;
using ClientMV.Cutscene;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Presentation;
using ClientMV.Sound;
using DarkTonic.MasterAudio;
using EvtaRel;
using IxmeZa;
using Melvezo;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.StandIn;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Media
{
	// Faults the media sweep mended, one test each.
	[Collection("Engine")]
	public class MediaSweepTest
	{
		/// <summary>
		/// Advances count frames, each one an engine step, then a GameSystem update, then the
		/// end-of-frame call, in that order. Work such as a Chore or a playing timeline moves
		/// forward only while frames are stepped, and Frames(0) does nothing.
		/// </summary>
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
			// A unique temp folder holds a bundle layout with a viewData.txt for both the
			// requested card and dummy, and their different contents show which folder answered.
			// The request uses SpiderManPeterParker while the folder is lower-case, so the test
			// expects the lookup to reach it by the lowered name.
			string root = Path.Combine(Path.GetTempPath(), "media-bundles-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "carddata", "spidermanpeterparker"));
			Directory.CreateDirectory(Path.Combine(root, "carddata", "dummy"));
			File.WriteAllText(Path.Combine(root, "carddata", "spidermanpeterparker", "viewData.txt"), "spider-man");
			File.WriteAllText(Path.Combine(root, "carddata", "dummy", "viewData.txt"), "dummy");
			try
			{
				EngineLoop.Start("Media", "CardAsset");
				GameSystem.Cleanup();
				GameSystem.Initialize();
				// The bundle path goes into Config before AssetBundleModule is registered, so it
				// is already in place when the module exists.
				GameSystem.Config.Set(AssetBundleModule.BUNDLE_PATH_CONFIG_KEY, root);
				GameSystem.RegisterModule(new AssetBundleModule());
				BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
				DB.PostAssetBundleInit();

				TextAsset found = null;
				// This local iterator runs as a Chore. Yielding the WaitFor.Return wrapper
				// suspends it until stepped frames finish the load, and the result is then stored
				// in the captured variable found.
				IEnumerator Load()
				{
					var load = WaitFor.Return(AssetBundleManager.LoadCardAssetAsync<TextAsset>("SpiderManPeterParker", "viewData"));
					yield return load;
					found = load.Value;
				}
				Chore.Execute(Load);
				// Ten frames give the load time to finish. If it has not finished, found stays
				// null and found?.text gives null, so the assertion reports a mismatch instead of
				// a null reference.
				Frames(10);

				Assert.Equal("spider-man", found?.text);
			}
			finally
			{
				GameSystem.UnregisterAllModules();
				GameSystem.Cleanup();
				// The recursive delete removes the whole temp bundle tree, files included.
				Directory.Delete(root, true);
			}
		}

		// The language chosen (saved as "TargetLanguage" by the language popup and the test menu) is the one the next start uses.
		[Fact]
		public void SavedLanguageIsUsedAtTheNextStart()
		{
			// The saved choice is written as the enum's int value before the engine starts and the
			// modules register, which is the next start the test stands for.
			PlayerPrefs.SetInt("TargetLanguage", (int)Language.Korean);
			try
			{
				EngineLoop.Start("Media", "Language");
				GameSystem.Cleanup();
				GameSystem.Initialize();
				BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
				GameSystem.RegisterModule(new AssetBundleModule());

				// Both the repository's target language and an actual translation of a key are
				// checked, so the choice has to reach text lookup and not only the stored setting.
				Assert.Equal(Language.Korean, DB.LocalizationDataRepository.TargetLanguage);
				Assert.Equal("어벤져스", "Text/Synergy/Avengers".TranslateText());
			}
			finally
			{
				// Deleting the key and resetting the repository to English keeps the Korean choice
				// from carrying into later tests in the collection.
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
				// The timeline is built in code as one SoundPlayableTrack holding one
				// SoundPlayableClip, whose template lists a single Timeline-type group. The clip
				// sits on an otherwise empty track, so three frames after Play are enough to reach
				// it.
				var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
				var clip = (SoundPlayableClip)timeline.CreateTrack<SoundPlayableTrack>(null, "Sound").CreateClip<SoundPlayableClip>().asset;
				clip.template.SoundGroupInfo.Add(new SoundTagInfo { SType = SoundType.Timeline, SoundGroupName = "Fx_Media_Timeline" });
				var director = new GameObject("Timeline", typeof(PlayableDirector)).GetComponent<PlayableDirector>();
				director.playableAsset = timeline;

				director.Play();
				Frames(3);

				// MasterAudio.PlayedSounds lists the group names that were played, so this checks
				// that the clip's group reached Master Audio.
				Assert.Contains("Fx_Media_Timeline", MasterAudio.PlayedSounds);
			}
			finally
			{
				GameSystem.UnregisterAllModules();
				GameSystem.Cleanup();
			}
		}

		// A Hide take (as in the cutscene played for a dialogue key the duel does not have) takes the boxes down and the
		// cutscene runs to its end.
		[Fact]
		public void HideTakePlaysAndTheCutsceneEnds()
		{
			// This test boots the host program rather than a bare GameSystem, steps once, and then
			// loads the DB data before the CutsceneController is added.
			GameSystem.Cleanup();
			Host.Program.Boot(null);
			EngineLoop.Step();
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PostAssetBundleInit();
			// The cutscene's UI is built by hand under a Front UI Layer, by name: three
			// proceed-text objects, a skip button and an auto-play toggle.
			var layer = new GameObject("Cutscene Layer");
			layer.transform.SetParent(new GameObject("Front UI Layer").transform);
			foreach (var name in new[] { "TouchToProceedText", "TouchToProceedTextBottomRightTransform", "TouchToProceedTextBottomCenterTransform" })
				new GameObject(name, typeof(RectTransform), typeof(Text)).transform.SetParent(layer.transform);
			new GameObject("Button_SKIP", typeof(Button)).transform.SetParent(layer.transform);
			new GameObject("Button_AutoPlay", typeof(Toggle)).transform.SetParent(layer.transform);
			var templates = new GameObject("CharacterBox Templates");
			new GameObject("CharacterBox World").transform.SetParent(templates.transform);
			// Registering the templates object under the prefab path makes loading that path
			// return it.
			Resources.Folder["Prefabs/Cutscene/CharacterBox Templates"] = templates;
			try
			{
				GameSystem.RegisterModule(new CutsceneController());
				bool ended = false;
				// The JSON holds two takes: a DialogueSetting with both dims off, then a Hide for
				// every character ("*"). OnComplete setting ended is the only sign that the
				// cutscene ran to its end.
				new PlayCutsceneMessage
				{
					Type = CutsceneType.WorldmapDialogue,
					JsonString = "[{\"$type\":\"DialogueSetting\",\"UseDimStart\":false,\"UseDimEnd\":false},{\"Characters\":\"*\",\"$type\":\"Hide\"}]",
					OnComplete = () => ended = true,
				}.Dispatch();
				// Sixty plain engine steps, without GameSystem updates, must be enough for the
				// cutscene to finish and deactivate its layer.
				for (int i = 0; i < 60; i++)
					EngineLoop.Step();

				Assert.True(ended);
				Assert.False(layer.activeSelf);
			}
			finally
			{
				// The template entry is removed and the engine quit, so the next test boots
				// afresh.
				Resources.Folder.Remove("Prefabs/Cutscene/CharacterBox Templates");
				EngineLoop.Quit();
			}
		}
	}
}
