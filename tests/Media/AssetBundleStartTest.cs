/*
 * Runs AssetBundleModule's start step against a temporary bundle folder. A handler object answers
 * the module's go-ahead query with its Finished flag and records StartPlayMessage. The test steps
 * frames while held back, then lets go and checks that the message arrives. It then checks what
 * the card bundle repository and the module see.
 */
using System;
using System.IO;
using ClientMV.AssetBundle;
using Melvezo;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Media
{
	// The start scene's asset step: AssetBundleModule.Initialize rereads the local bundle folder (nested folders are
	// bundles named by path) and sends StartPlayMessage only once the download presentation lets loading go on.
	[Collection("Engine")]
	public class AssetBundleStartTest
	{
		class DownloadPresentation
		{
			public bool Finished;
			public bool Started;

			[Handler]
			bool OnQuery(AssetBundleModule.AllowToGoAfterLoadingStepQuery query)
			{
				// While Finished is false the answer is no, so the test can watch the start step
				// stay held.
				query.IsAllowed = Finished;
				return true;
			}

			[Handler]
			void OnMessage(AssetBundleModule.StartPlayMessage msg)
			{
				Started = true;
			}
		}

		[Fact]
		public void StartPlayWaitsForTheDownloadPresentationAndCardBundlesAreListed()
		{
			string root = Path.Combine(Path.GetTempPath(), "sG-bundles-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "carddata", "hulk"));
			File.WriteAllText(Path.Combine(root, "carddata", "hulk", "name.txt"), "Hulk");
			var presentation = new DownloadPresentation();
			try
			{
				EngineLoop.Start("Media", "Start");
				GameSystem.Cleanup();
				GameSystem.Initialize();
				var module = new AssetBundleModule();
				GameSystem.RegisterModule(module);
				GameSystem.RegisterObject(presentation);
				// These are created after registration, so the final IsAssetBundleExists check
				// depends on Initialize rereading the folder.
				Directory.CreateDirectory(Path.Combine(root, "ui_common"));
				File.WriteAllText(Path.Combine(root, "ui_common", "x.txt"), "x");
				GameSystem.Config.Set(AssetBundleModule.BUNDLE_PATH_CONFIG_KEY, root);

				// Initialize runs as a chore, so it only advances as the loops below step frames.
				Chore.Execute(module.Initialize("http://assets.invalid", false, true));
				for (int frame = 0; frame < 5; frame++)
				{
					EngineLoop.Step();
					GameSystem.Update();
					GameSystem.EndFrame();
				}
				// Five frames with Finished still false must not send StartPlayMessage.
				Assert.False(presentation.Started);

				presentation.Finished = true;
				for (int frame = 0; frame < 3; frame++)
				{
					EngineLoop.Step();
					GameSystem.Update();
					GameSystem.EndFrame();
				}
				Assert.True(presentation.Started);

				var cardBundles = new ValidCardAssetBundleRepository();
				cardBundles.Update();
				// The nested folder carddata/hulk becomes one bundle named by its path with a
				// forward slash, and ui_common is not listed.
				Assert.Equal(new[] { "carddata/hulk" }, cardBundles.ValidAssetBundleNames());
				Assert.True(module.IsAssetBundleExists("ui_common"));
			}
			finally
			{
				GameSystem.UnregisterObject(presentation);
				GameSystem.UnregisterAllModules();
				GameSystem.Cleanup();
				// Deleting recursively removes the temporary bundles even when an assertion fails.
				Directory.Delete(root, true);
			}
		}
	}
}
