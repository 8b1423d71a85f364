using System;
using ClientMV.Cutscene;
using ClientMV.Data;
using ClientMV.Presentation;
using ClientMV.Timeline;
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

namespace Tests.Cutscene
{
	// Faults the cutscene sweep mended, one test each: a cutscene played through CutsceneController on the frame loop
	// reaches its end (OnComplete).
	[Collection("Engine")]
	public class CutsceneSweepTest
	{
		private static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var child = new GameObject(name, components);
			child.transform.SetParent(parent.transform);
			return child;
		}

		// The scene objects CutsceneController looks up and the prefabs the worldmap dialogue loads (no scene is written).
		private static void Play(string takes, Action onComplete, Action<GameObject> then = null)
		{
			GameSystem.Cleanup();
			Host.Program.Boot(null);
			EngineLoop.Step();
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
			var layer = Child(new GameObject("Front UI Layer", typeof(RectTransform), typeof(Canvas)), "Cutscene Layer", typeof(RectTransform));
			foreach (var name in new[] { "TouchToProceedText", "TouchToProceedTextBottomRightTransform", "TouchToProceedTextBottomCenterTransform" })
				Child(layer, name, typeof(RectTransform), typeof(Text));
			Child(layer, "Button_SKIP", typeof(Button));
			Child(layer, "Button_AutoPlay", typeof(Toggle));
			var templates = new GameObject("CharacterBox Templates");
			var world = Child(templates, "CharacterBox World");
			foreach (var name in new[] { "World1Duo", "World2Duo" })
				((RectTransform)Child(world, name, typeof(RectTransform), typeof(CharacterBoxTemplate)).transform).sizeDelta = new Vector2(300, 300);
			var box = new GameObject("CharacterBox", typeof(RectTransform));
			Child(box, "Name", typeof(RectTransform), typeof(Text));
			var mask = Child(box, "Mask", typeof(RectTransform));
			Child(mask, "Back", typeof(RectTransform), typeof(Image));
			Child(mask, "Figure", typeof(RectTransform), typeof(Image));
			Child(box, "InfoButton", typeof(RectTransform), typeof(Button));
			box.AddComponent<CharacterBox>();
			var bubble = new GameObject("SpeechBubble", typeof(RectTransform));
			Child(bubble, "Text", typeof(RectTransform), typeof(Text));
			var background = Child(bubble, "Background", typeof(RectTransform));
			Child(background, "Bound", typeof(Image)).GetComponent<Image>().sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero);
			Child(Child(background, "Talk", typeof(Image)), "Tail", typeof(Image));
			bubble.AddComponent<SpeechBubble>();
			Resources.Folder["Prefabs/Cutscene/CharacterBox Templates"] = templates;
			Resources.Folder["Prefabs/Cutscene/CharacterBox"] = box;
			Resources.Folder["Prefabs/Cutscene/SpeechBubble"] = bubble;
			try
			{
				GameSystem.RegisterModule(new CutsceneController());
				new PlayCutsceneMessage
				{
					Type = CutsceneType.WorldmapDialogue,
					JsonString = "[{\"$type\":\"DialogueSetting\",\"UseDimStart\":false,\"UseDimEnd\":false}," + takes + "]",
					OnComplete = onComplete,
				}.Dispatch();
				for (int i = 0; i < 300; i++)
					EngineLoop.Step();
				then?.Invoke(layer);
			}
			finally
			{
				Resources.Folder.Remove("Prefabs/Cutscene/CharacterBox Templates");
				Resources.Folder.Remove("Prefabs/Cutscene/CharacterBox");
				Resources.Folder.Remove("Prefabs/Cutscene/SpeechBubble");
				EngineLoop.Quit();
			}
		}

		private static bool PlayToEnd(string takes)
		{
			bool ended = false;
			Play(takes, () => ended = true);
			return ended;
		}

		// A cutscene played without a completion callback and held at a Hold take is taken down when ended
		// (CutsceneController.End, as the debug menu's SkipCutscene calls it): its layer goes inactive and stays so.
		[Fact]
		public void SkippingACutsceneWithoutACallbackTakesItsLayerDown()
		{
			Play("{\"$type\":\"Hold\"}", null, layer =>
			{
				Assert.True(layer.activeSelf);
				GameSystem.FindModule<CutsceneController>().End();
				for (int i = 0; i < 60; i++)
					EngineLoop.Step();
				Assert.False(layer.activeSelf);
			});
		}

		// A HideObjective take naming no objective kind is passed over with a warning (EnumEx.Parse(Type, ...) gives null
		// for a name the enum lacks, as ShowObjective/HideObjective and Variant.GetEnumValue take it); it threw, and the
		// cutscene never started nor ended.
		[Fact]
		public void UnknownObjectiveKindIsPassedOver()
		{
			Assert.True(PlayToEnd("{\"$type\":\"HideObjective\",\"Type\":\"NoSuchObjective\"}"));
		}

		// Two speakers speak at once: each speech bubble (copies of one prefab) keeps its own appearance tween, so both
		// free the controller (copies made by Instantiate shared the prefab's instance id, the key ActiveTweenPool keeps
		// a tween under, and the second bubble killed the first one's tween: the cutscene waited for ever).
		[Fact]
		public void TwoSpeakersAtOnceLetTheCutsceneGoOn()
		{
			Assert.True(PlayToEnd("{\"$type\":\"Show\",\"ImageCharacters\":{\"A\":\"a\",\"B\":\"b\"}}," +
				"{\"$type\":\"Say\",\"Speeches\":[{\"Speaker\":\"A\",\"LocalizeKey\":\"Text/Synergy/Avengers\"},{\"Speaker\":\"B\",\"LocalizeKey\":\"Text/Synergy/Avengers\"}],\"Duration\":0.5}"));
		}
	
		// A box for a character that is no card (the player "Me", as in the dialogue played for a key the duel lacks) has
		// no image path: its image load finds nothing and the box takes the Dummy image (the Resources stand-in threw on
		// the missing path and the cutscene stopped at the Show take).
		[Fact]
		public void PlayersBoxShowsWithoutAnImagePath()
		{
			Assert.True(PlayToEnd("{\"CardCharacters\":\"Me\",\"$type\":\"Show\"},{\"Characters\":\"Me\",\"$type\":\"Hide\"}"));
		}

		// A timeline played faster (PlayableDirectorHelper.SetTimeScale, as the all-out attack's slow motion does) reaches
		// its last clip within the helper's scaled duration: the director advances at its root playable's speed (it
		// advanced at 1x, so the helper ended first and ran the last clip's action as never called, then the clip again).
		[Fact]
		public void FasterTimelineRunsItsLastClipBeforeItsEnd()
		{
			EngineLoop.Start("Cutscene", "TimelineSpeed");
			GameSystem.Cleanup();
			GameSystem.Initialize();
			try
			{
				var timeline = ScriptableObject.CreateInstance<TimelineAsset>();
				var clip = timeline.CreateTrack<ActionTrack>(null, "Action").CreateClip<ActionPlayable>();
				clip.start = 2.9;
				clip.duration = 0.1;
				((ActionPlayable)clip.asset).Behaviour.ActionName = "Last";
				var director = new GameObject("Timeline", typeof(PlayableDirector)).GetComponent<PlayableDirector>();
				director.playableAsset = timeline;
				var helper = director.gameObject.AddComponent<PlayableDirectorHelper>();
				var calls = new System.Collections.Generic.List<string>();
				helper.ActionPool.Add("Last", duration => calls.Add("Last " + duration));
				helper.SetOnComplete(() => calls.Add("Complete"));

				helper.SetTimeScale(2f);
				helper.Play();
				for (int i = 0; i < 120; i++)
					EngineLoop.Step();

				Assert.Equal(new[] { "Last " + 0.1f, "Complete" }, calls);
			}
			finally
			{
				GameSystem.Cleanup();
				EngineLoop.Quit();
			}
		}
	}
}
