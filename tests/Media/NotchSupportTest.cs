using ClientMV.UI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Media
{
	// On a device whose safe area leaves a notch at the left and a rounded corner at the right and bottom, the
	// NotchSupport root insets itself by those margins when it starts, so the UI under it is not covered.
	[Collection("Engine")]
	public class NotchSupportTest
	{
		[Fact]
		public void RootIsInsetByTheMarginsOutsideTheSafeArea()
		{
			EngineLoop.Start("Media", "Notch");
			// Safe area 80 in from the left, 40 up from the bottom, 60 short of the right and
			// reaching the top: margins are left 80, bottom 40, right 60, top 0.
			Screen.safeArea = new Rect(80, 40, Screen.width - 80 - 60, Screen.height - 40);
			try
			{
				var root = new GameObject("NotchSupport");
				root.AddComponent<RectTransform>();
				root.AddComponent<NotchSupport>();
				EngineLoop.Step();

				Assert.True(NotchSupport.Enabled);
				var rectTransform = root.GetComponent<RectTransform>();
				// offsetMin carries the left and bottom margins: (80, 40).
				Assert.Equal(new Vector2(80, 40), rectTransform.offsetMin);
				// offsetMax is negative toward the inside, so the right margin of 60 is -60; the
				// top has no margin.
				Assert.Equal(new Vector2(-60, 0), rectTransform.offsetMax);
			}
			finally
			{
				// In finally, so a failed assert still gives the next test in the Engine
				// collection a full-screen safe area.
				Screen.safeArea = new Rect(0, 0, Screen.width, Screen.height);
			}
		}
	}
}
