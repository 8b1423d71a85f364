using System;
using System.Collections;
using System.IO;
using ClientMV.AssetBundle;
using Melvezo;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests.Media
{
	// The game's AssetBundleModule finds its bundles in the local folder the "AssetBundlePath" setting names, and loads an
	// asset from one over the frame loop; a bundle that is not there gives null, as LoadAssetAsync's callers expect.
	[Collection("Engine")]
	public class AssetBundleModuleTest
	{
		[Fact]
		public void AssetLoadsFromTheLocalBundleFolderAndAMissingBundleGivesNull()
		{
			// A unique temp folder per run, deleted in finally.
			string root = Path.Combine(Path.GetTempPath(), "h13-bundles-" + Guid.NewGuid().ToString("N"));
			// A folder under the root is a bundle: "ui_common" holds the asset "Greeting", looked
			// up without its extension.
			Directory.CreateDirectory(Path.Combine(root, "ui_common"));
			File.WriteAllText(Path.Combine(root, "ui_common", "Greeting.txt"), "hello");
			try
			{
				EngineLoop.Start("Media", "Bundles");
				GameSystem.Cleanup();
				GameSystem.Initialize();
				// The path is set before the module is registered.
				GameSystem.Config.Set(AssetBundleModule.BUNDLE_PATH_CONFIG_KEY, root);
				var module = new AssetBundleModule();
				GameSystem.RegisterModule(module);

				// missing starts non-null, so the null check proves the load wrote null.
				TextAsset found = null, missing = new TextAsset("not loaded");
				bool done = false;
				IEnumerator Load()
				{
					var first = WaitFor.Return(module.LoadAssetAsync<TextAsset>("ui_common", "Greeting"));
					yield return first;
					found = first.Value;
					var second = WaitFor.Return(module.LoadAssetAsync<TextAsset>("ui_absent", "Greeting", false));
					yield return second;
					missing = second.Value;
					done = true;
				}
				Chore.Execute(Load);

				// At most 10 frames; done is asserted after, so a load that never ends fails the
				// test.
				for (int frame = 0; frame < 10 && !done; frame++)
				{
					EngineLoop.Step();
					GameSystem.Update();
					GameSystem.EndFrame();
				}

				Assert.True(done);
				Assert.Equal("hello", found.text);
				Assert.Null(missing);
			}
			finally
			{
				GameSystem.UnregisterAllModules();
				GameSystem.Cleanup();
				Directory.Delete(root, true);
			}
		}
	}
}
