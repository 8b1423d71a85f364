using ClientMV.UI;
using Melvezo;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests.Screens
{
	[Collection("Engine")]
	public class MVUIPartBehaviourTest
	{
		private class ChangeTitle : MessageBase
		{
			public string Title;
		}

		// A view part as the game's screens declare them: a [SceneObject] under its own object and a [Handler].
		private class TitlePart : MVUIPartBehaviour
		{
			[SceneObject("./Frame/Title")] private Text title;

			public Text Title => title;

			[Handler]
			private void Handler(ChangeTitle msg)
			{
				title.text = msg.Title;
			}
		}

		// Awake fills the part's scene objects and registers its handlers; OnDestroy unregisters them.
		[Fact]
		public void PartIsBoundOnAwakeAndReleasedOnDestroy()
		{
			// Cleanup before Initialize clears handlers left by earlier tests in the "Engine"
			// collection. The false Dispatch at the end holds only while this part is the sole
			// ChangeTitle handler.
			EngineLoop.Start("MVUIPartBehaviourTest", "Test");
			GameSystem.Cleanup();
			GameSystem.Initialize();
			var root = new GameObject("TitlePart");
			var frame = new GameObject("Frame");
			frame.transform.SetParent(root.transform);
			var titleObj = new GameObject("Title");
			titleObj.transform.SetParent(frame.transform);
			Text text = titleObj.AddComponent<Text>();

			// The hierarchy is built first because Awake runs inside AddComponent on an active
			// object, and that is when "./Frame/Title" is looked up.
			TitlePart part = root.AddComponent<TitlePart>();
			Assert.Same(text, part.Title);
			Assert.True(new ChangeTitle { Title = "Shop" }.Dispatch());
			Assert.Equal("Shop", text.text);

			Object.DestroyImmediate(root);
			// With the part destroyed nothing takes the message, so Dispatch is false and the text
			// keeps "Shop".
			Assert.False(new ChangeTitle { Title = "Deck" }.Dispatch());
			Assert.Equal("Shop", text.text);
			GameSystem.Cleanup();
			EngineLoop.Quit();
		}
	}
}
