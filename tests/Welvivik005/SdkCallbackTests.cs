/*
 * Exercises the SDK callback layer. An OBSARIAWebSchemeActionCallback is invoked by method name
 * through AndroidJavaProxy.Invoke, and Toy.Instance.PushInit hands a token to its callback. A
 * callback raised inside another is queued until the running one returns, and OBSARIAWebInfo
 * serialises its fields to JSON.
 */
using System.Collections.Generic;
using UnityEngine;
using WELVIVIK;
using WELVIVIK.Android;
using WELVIVIK.Service;
using Xunit;

namespace Tests.Welvivik005
{
	// One class: the callbacks share OBSARIAToyMainThread's queue, so these run one after another.
	public class SdkCallbackTests
	{
		[Fact]
		public void WebSchemeActionReachesItsHandler()
		{
			var got = new List<string>();
			AndroidJavaProxy listener = new OBSARIAWebSchemeActionCallback((scheme, data) => got.Add(scheme + "|" + data));

			// Invoke dispatches by the Java method name actionPerformed, passing scheme and data
			// as the arguments.
			listener.Invoke("actionPerformed", new object[] { "mvgame", "shop?item=3&tab=gem" });

			Assert.Equal(new[] { "mvgame|shop?item=3&tab=gem" }, got);
		}

		[Fact]
		public void PushTokenArrivesAndIsHandedOn()
		{
			var tokens = new List<string>();

			// Only the second delegate, the token handler, is checked: it must be called once
			// before PushInit returns, with a non-empty token.
			Toy.Instance.PushInit(result => { }, tokens.Add, message => { }, result => { }, false, "sender");

			Assert.Single(tokens);
			Assert.False(string.IsNullOrEmpty(tokens[0]));
		}

		[Fact]
		public void CallbackArrivingDuringAnotherWaitsUntilItEnds()
		{
			var order = new List<string>();
			AndroidJavaProxy second = new OBSARIAWebSchemeActionCallback((scheme, data) => order.Add(scheme));
			AndroidJavaProxy first = new OBSARIAWebSchemeActionCallback((scheme, data) =>
			{
				// This nested call happens inside first's handler, yet second is recorded after
				// first, so its delivery waits until the outer callback finishes.
				second.Invoke("actionPerformed", new object[] { "second", "" });
				order.Add(scheme);
			});

			first.Invoke("actionPerformed", new object[] { "first", "" });

			Assert.Equal(new[] { "first", "second" }, order);
		}

		[Fact]
		public void WebInfoIsWrittenAsJsonForThePhone()
		{
			var info = new OBSARIAWebInfo("https://example.test/notice");
			info.Title = "Say \"hi\"";
			info.SetHeader("Lang", "en");
			// Setting the same header twice keeps the last value, ko.
			info.SetHeader("Lang", "ko");
			info.AddSchemeAction("mvgame", (scheme, data) => { });

			// The quotes in the title are escaped, and each scheme action is its own JSON string
			// inside the array, which is why it is escaped twice.
			Assert.Equal("{\"url\":\"https://example.test/notice\",\"fullScreen\":false,\"title\":\"Say \\\"hi\\\"\",\"eventWeb\":false,"
				+ "\"headers\":{\"Lang\":\"ko\"},\"schemeActions\":[\"{\\\"scheme\\\":\\\"mvgame\\\"}\"]}", info.ToString());
		}
	}
}
