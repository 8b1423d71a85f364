using IxmeZa;
using Melvezo;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Tests.Framework
{
	[Collection("Engine")]
	public class SceneObjectTest
	{
		// Fields as the game's views declare them: a path from a scene root, and "./" paths under the view's own object.
		private class Panel : MonoBehaviour
		{
			[SceneObject("Indicator/ProgressText")] public Text ProgressText;
			[SceneObject("./")] public GameObject Self;
			[SceneObject("./Frame/Title")] public Text Title;
		}

		// InjectionHelper.Fill() fills [SceneObject] fields from the hierarchy (components of the object at the path,
		// inactive children too), and Clear() empties them.
		[Fact]
		public void SceneObjectFieldsAreFilledFromHierarchy()
		{
			// The engine loop is started before the MonoBehaviour is created.
			EngineLoop.Start("SceneObjectTest", "Test");
			var indicator = new GameObject("Indicator");
			var progress = new GameObject("ProgressText");
			progress.transform.SetParent(indicator.transform);
			Text progressText = progress.AddComponent<Text>();
			var panelObj = new GameObject("Panel");
			var frame = new GameObject("Frame");
			frame.transform.SetParent(panelObj.transform);
			// Frame is inactive, so Title is reached only if inactive children are searched.
			frame.SetActive(false);
			var titleObj = new GameObject("Title");
			titleObj.transform.SetParent(frame.transform);
			Text title = titleObj.AddComponent<Text>();
			Panel panel = panelObj.AddComponent<Panel>();

			var injection = new InjectionHelper();
			injection.Fill(panel);
			Assert.Same(progressText, panel.ProgressText);
			// "./" alone resolves to the view's own object.
			Assert.Same(panelObj, panel.Self);
			Assert.Same(title, panel.Title);

			injection.Clear(panel);
			Assert.Null(panel.ProgressText);
			// Self is not checked after Clear.
			Assert.Null(panel.Title);
		}
	}
}
