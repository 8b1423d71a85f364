/*
 * Runs a coroutine that hands each portrait in a set its next bundle, then raises PreloadComplete
 * once every new bundle reports that it is initialized.
 */
using System.Collections;
using System.Linq;
using Melvezo;

namespace ClientMV.AssetBundle.DownloadPresentation
{
	public class PortraitBundlePreloader
	{
		private Chore chore;

		public PortraitBundlePreloader(PortraitBundleType preloadBundleType)
		{
			PreloadPortraitBundleType = preloadBundleType;
		}

		public PortraitBundleType PreloadPortraitBundleType { get; private set; }

		public bool PreloadComplete { get; private set; }

		public void PreloadAndApply(PortraitBundleSet portraitBundleSet)
		{
			chore = Chore.Execute(PreloadAndApplyChore(portraitBundleSet));
		}

		public void Reset()
		{
			PreloadComplete = false;
		}

		/// <summary>
		/// Only stops a chore that is still running; PreloadComplete is left as it is.
		/// </summary>
		public void Cancel()
		{
			if (chore == null)
			{
				return;
			}

			if (chore.IsExecuting)
			{
				chore.Cancel();
			}
		}

		/// <summary>
		/// Bundles are assigned 0.1 s apart; the flag then stays false, checked once per update,
		/// until every assigned bundle has IsInitialized.
		/// </summary>
		private IEnumerator PreloadAndApplyChore(PortraitBundleSet portraitBundleSet)
		{
			PreloadComplete = false;

			foreach (var element in portraitBundleSet.Elements)
			{
				element.BindedPortrait.NextBundleToSwap =
					new PortraitBundle(element.CardAssetBundleName, PreloadPortraitBundleType, false);
				yield return WaitFor.Seconds(0.1f);
			}

			while (portraitBundleSet.Elements.Any(element => !element.BindedPortrait.NextBundleToSwap.IsInitialized))
			{
				yield return WaitFor.Update();
			}

			PreloadComplete = true;
		}
	}
}
