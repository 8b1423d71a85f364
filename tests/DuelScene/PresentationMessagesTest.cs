using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ClientMV;
using ClientMV.Cutscene;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.UI;
using EvtaRel;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.DuelScene
{
	// Presentation messages the duel scene dispatches, answered by the scene's views (PresentationDuel's duel scene).
	[Collection("Engine")]
	public class PresentationMessagesTest : IDisposable
	{
		const string Line = "This ends now!"; // PlayerMale01's FinishingAttack line

		static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			var go = new GameObject(name, components);
			go.transform.SetParent(parent.transform);
			return go;
		}

		// The speech bubble prefab (not shipped): its text, and a background whose bound (an opaque texture) and "Talk"
		// bubble with its tail it looks up; a camera for the tail.
		static void BuildScene()
		{
			PresentationDuel.BuildBattlefield();
			new GameObject("Camera", typeof(Camera));
			// SetPixels needs exactly width × height colours, here 200 × 100 = 20000.
			var texture = new Texture2D(200, 100);
			texture.SetPixels(Enumerable.Repeat(Color.white, 200 * 100).ToArray());
			// The sprite covers the whole texture, with its pivot at the centre.
			var sprite = Sprite.Create(texture, new Rect(0, 0, 200, 100), new Vector2(0.5f, 0.5f));
			var bubble = new GameObject("SpeechBubble", typeof(RectTransform));
			Child(bubble, "Text", typeof(RectTransform), typeof(Text));
			var background = Child(bubble, "Background", typeof(RectTransform));
			Child(background, "Bound", typeof(RectTransform), typeof(Image)).GetComponent<Image>().sprite = sprite;
			Child(Child(background, "Talk", typeof(RectTransform)), "Tail", typeof(RectTransform), typeof(Image)).GetComponent<Image>().sprite = sprite;
			bubble.AddComponent<SpeechBubble>();
			// A root object kept across the duel scene's load. Dispose destroys it.
			UnityEngine.Object.DontDestroyOnLoad(bubble);
			Resources.Folder["Prefabs/Cutscene/SpeechBubble"] = bubble;
		}

		/// <summary>
		/// The patch is copied before the duel starts, so the boot finds it under the data root.
		/// Data never rewrites the localization folder.
		/// </summary>
		void Start()
		{
			// the localization patch (the leaders' lines) beside the duel's data
			var patch = Path.Combine("localization", "LocalizationPatchDB.txt");
			Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "PresentationDuelData", "localization"));
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, patch), Path.Combine(Path.GetTempPath(), "PresentationDuelData", patch), true);
			PresentationDuel.Start("SpiderManPeterParker", this, null, BuildScene);
		}

		static Text Bubble(bool opponent)
		{
			var battlefield = GameSystem.FindModule<BattlefieldModule>();
			// Inactive children are searched too, so a closed bubble is still found.
			var bubble = (opponent ? battlefield.OpponentLeader : battlefield.MyLeader).GetComponentInChildren<SpeechBubble>(true);
			// Returns null both when the leader has no bubble and when its bubble is closed.
			return bubble != null && bubble.gameObject.activeSelf ? bubble.transform.Find("Text").GetComponent<Text>() : null;
		}

		// The all-out attack's line of a dying leader (the shot names the player's own leaders Leader2): the player's leader
		// says its FinishingAttack line from LeaderSpeechData in its bubble, which closes after the line's duration.
		[Fact]
		public void ALeaderNormalSpeechIsSaidByTheTargetLeaderUntilItsDuration()
		{
			Start();
			new Leader.LeaderNormalSpeech
			{
				LeaderName = "PlayerMale01",
				SpeechType = Leader.SpeechType.Death,
				Duration = 1f,
				BubbleType = SpeechBubbleType.Talk,
				SpeechTarget = Leader.SpeechTarget.Leader2,
			}.Dispatch();
			// The bubble is checked after 30 frames, then again after 150 frames in all.
			PresentationDuel.Frames(30);

			Assert.Equal(Line, Bubble(false).text);
			Assert.Null(Bubble(true));
			PresentationDuel.Frames(120);
			Assert.Null(Bubble(false));
		}

		// A cutscene's SayLeader: the opponent leader says the cutscene's line until the cutscene hides it.
		[Fact]
		public void ALeaderCutsceneSpeechStaysUntilTheCutsceneHidesIt()
		{
			Start();
			new Leader.LeaderCutsceneSpeech
			{
				SpeechFunc = () => Line,
				BubbleType = SpeechBubbleType.Talk,
				SpeechTarget = Leader.SpeechTarget.OpponentLeader,
			}.Dispatch();
			PresentationDuel.Frames(120);
			Assert.Equal(Line, Bubble(true).text);

			// The cutscene line stayed for 120 frames and closes only when it is hidden.
			new Leader.HideLeaderCutsceneSpeech { SpeechTarget = Leader.SpeechTarget.OpponentLeader }.Dispatch();
			PresentationDuel.Frames(60);
			Assert.Null(Bubble(true));
		}

		// HandInputTest's duel scene with the hand, and its tap as the scene's UI assistants report it
		static object HandInput(string method, params object[] args)
		{
			// Reflection is used because HandInputTest's helpers are private or internal. A wrong
			// method name makes GetMethod return null and Invoke throw.
			return typeof(HandInputTest).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
		}

		// A presentation that recruits from the hand (Kang's trigger, Spider-Man's OutsideTheBox) locks the hand's input while
		// it plays: a tap on a hand card opens no detail card until the shot unlocks it.
		[Fact]
		public void InputLockStopsTheHandUntilItIsUnlocked()
		{
			var hand = StartWithHand();
			var card = hand.GetHandCardElement(0).GetComponentInChildren<CardView>().transform.Find("HitBox").gameObject;
			var popup = GameObject.Find("Front UI Layer").transform.Find("BattlefieldDetailCardPopup").gameObject;

			// While the lock is on, the same tap must leave the popup closed.
			new InputLock { Value = true }.Dispatch();
			HandInput("Tap", card, MVUIInputModule.CARDSPRITE_FILTER);
			Assert.False(popup.activeSelf);

			new InputLock { Value = false }.Dispatch();
			HandInput("Tap", card, MVUIInputModule.CARDSPRITE_FILTER);
			Assert.True(popup.activeSelf);
		}

		// The all-out attack hides the player's hand while it plays (HideMyHand) and shows it again (ShowMyHand).
		[Fact]
		public void TheAllOutAttackMovesTheHandAwayAndBack()
		{
			StartWithHand();
			var hand = GameObject.Find("Root").transform.Find("MyPlayerHandLayer/MyPlayerHand");
			float y = hand.localPosition.y;
			new HideMyHand().Dispatch();
			PresentationDuel.Frames(60);
			// Compared to one decimal place: hiding moves the hand down by 500.
			Assert.Equal(y - 500, hand.localPosition.y, 1);
			new ShowMyHand().Dispatch();
			PresentationDuel.Frames(60);
			Assert.Equal(y, hand.localPosition.y, 1);
		}

		/// <summary>
		/// The same steps as HandInputTest's Start, with this test object as the receiver.
		/// </summary>
		private MyPlayerHandModule StartWithHand()
		{
			EffectPrefabPool.Cleanup();
			// The lambda drops HandInput's object result to fit Action.
			var module = PresentationDuel.Start("SpiderManPeterParker", this, null, () => HandInput("BuildHandScene"), HandInputTest.SceneModules());
			var hand = GameSystem.FindModule<MyPlayerHandModule>();
			PresentationDuel.ToMainPhase(module, PlayerNo.Player1);
			return hand;
		}

		public void Dispose()
		{
			PresentationDuel.Restore();
			foreach (var path in new[] { "Prefabs/UI/Card/CARD_Hand_RT", "Prefabs/UI/Card/CARD_Detail", "Prefabs/UI/Character", "Prefabs/Cutscene/SpeechBubble" })
			{
				if (Resources.Folder.TryGetValue(path, out var asset))
					UnityEngine.Object.DestroyImmediate(asset);
				Resources.Folder.Remove(path);
			}
			// Roots left by both the speech scene and the hand scene, found by name.
			foreach (var name in new[] { "Battlefield", "Camera", "Root", "GameCamera", "Front UI Layer", "Front Layers" })
			{
				var go = GameObject.Find(name);
				if (go != null)
					UnityEngine.Object.DestroyImmediate(go);
			}
		}
	}
}
