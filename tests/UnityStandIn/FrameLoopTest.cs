/*
 * Advances the engine loop one frame at a time with EngineLoop.Step and records every log line
 * through Application.logMessageReceived. It then checks the order and count of the lifecycle
 * messages and the label width after the last frame.
 */
using System.Collections.Generic;
using ClientMV.UI;
using Melvezo;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.UnityStandIn
{
	[Collection("Engine")]
	public class FrameLoopTest
	{
		// The game's own behaviours on the stand-in's frame loop: EventOrderTester logs its messages in Unity's order,
		// and RectSizeSync_V2 (a UIBehaviour) starts a coroutine in OnEnable that resizes its target one frame later.
		[Fact]
		public void BehavioursGetTheirMessagesAndCoroutinesResumeOnLaterFrames()
		{
			var logged = new List<string>();
			// Only the condition text is kept; the stack trace and log type are ignored.
			Application.LogCallback record = (condition, stackTrace, type) => logged.Add(condition);
			Application.logMessageReceived += record;
			try
			{
				EngineLoop.Start("ClientMV", "StandInTest");
				new GameObject("tester").AddComponent<EventOrderTester>();
				EngineLoop.Step();
				EngineLoop.Step();

				var panel = new GameObject("panel", typeof(RectTransform)).GetComponent<RectTransform>();
				panel.sizeDelta = new Vector2(300f, 120f);
				var label = new GameObject("label", typeof(RectTransform)).GetComponent<RectTransform>();
				label.SetParent(panel);
				var sync = panel.gameObject.AddComponent<RectSizeSync_V2>();
				sync.AddTargetData(new RectSizeSync_V2.TargetData { Target = label, HorizontalFit = true, HorizontalMargin = 20, HorizontalMax = 250 });
				// No step has run since the sync was added, so the label still has its starting
				// width of 100.
				Assert.Equal(100f, label.rect.width);

				// This third step lets the coroutine resume. The panel's 300 less the margin is
				// above HorizontalMax, so the cap of 250 applies.
				EngineLoop.Step();
			}
			finally
			{
				// Unsubscribing in finally stops this handler from collecting logs after the test
				// ends.
				Application.logMessageReceived -= record;
			}

			// Lines containing Fixed are dropped, so only the other lifecycle messages are
			// compared.
			List<string> messages = logged.FindAll(line => line.StartsWith("tester.") && !line.Contains("Fixed"));
			Assert.Equal(new[] { "tester.Awake()", "tester.OnEnable()", "tester.Start()", "tester.Update()", "tester.LateUpdate()" }, messages.GetRange(0, 5));
			// Three Steps were run, so three Update calls are expected.
			Assert.Equal(3, messages.FindAll(line => line == "tester.Update()").Count);
			Assert.Equal(250f, ((RectTransform)GameObject.Find("label").transform).rect.width);
		}
	}
}
