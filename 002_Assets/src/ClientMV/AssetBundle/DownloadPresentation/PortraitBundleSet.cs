/*
 * Holds the pairs of portrait and chosen card bundle name that the decision maker produces and the
 * preloader applies, in the order they were added.
 */
using System.Collections.Generic;

namespace ClientMV.AssetBundle.DownloadPresentation
{
	public class PortraitBundleSet
	{
		public PortraitBundleSet()
		{
			Elements = new List<PortraitBundleSetElement>();
		}

		/// <summary>
		/// Stays empty when Decide finds no assignment.
		/// </summary>
		public List<PortraitBundleSetElement> Elements { get; private set; }

		public void Add(SwappablePortrait portrait, string cardAssetBundleName)
		{
			Elements.Add(new PortraitBundleSetElement(portrait, cardAssetBundleName));
		}
	}

	public class PortraitBundleSetElement
	{
		public PortraitBundleSetElement(SwappablePortrait portrait, string cardAssetBundleName)
		{
			BindedPortrait = portrait;
			CardAssetBundleName = cardAssetBundleName;
		}

		public SwappablePortrait BindedPortrait { get; private set; }

		public string CardAssetBundleName { get; private set; }
	}
}
