using System.Collections.Generic;
using DG.Tweening;
using IxmeZa;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.PackageStandIns
{
	// The project's DOVirtualEx.DelayedCallFix builds a DOTween sequence (DOTweenEx.AppendDelayedCallback): it must
	// run on the frame loop, call back once its delay has passed, then complete the sequence.
	[Collection("Engine")]
	public class DOTweenSequenceTest
	{
		[Fact]
		public void DelayedCallSequenceCompletesOnTheFrameLoop()
		{
			EngineLoop.Start("PackageStandIns", "Tween");
			var order = new List<string>();
			// The 0.1 s delay falls between five and eight frames of the loop.
			Sequence sequence = DOVirtualEx.DelayedCallFix(0.1f, () => order.Add("callback"));
			sequence.OnComplete(() => order.Add("complete"));

			EngineLoop.Run(5);
			Assert.Empty(order);
			// Before the delay has passed, the sequence plays and nothing has been called.
			Assert.True(sequence.IsPlaying());

			EngineLoop.Run(3);
			Assert.Equal(new[] { "callback", "complete" }, order);
			// A completed sequence is no longer active.
			Assert.False(sequence.IsActive());
		}
	}
}
