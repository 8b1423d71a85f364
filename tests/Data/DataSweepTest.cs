using System;
using ClientMV.Data;
using ClientMV.UI.Modal;
using IxmeZa;
using Melvezo;
using Tests.Screens;
using UnityEngine.UI;
using Xunit;
using Assert = Xunit.Assert;

namespace Tests.Data
{
	// The master data sweep: a repository's answer where its callers expect another.
	[Collection("Engine")]
	public class DataSweepTest
	{
		// A title reward whose title TitleData lacks: AcquireUserTitleInfo looks it up (TitleDataRepository.Find) and leaves the
		// texts empty when there is none; the popup still opens.
		[Fact]
		public void ATitleTheDataLacksOpensTheAcquiredTitlePopupWithoutItsTexts()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			GameSystem.Cleanup();
			GameSystem.Initialize();
			try
			{
				var popup = SceneObjects.Build("AcquireUserTitleInfo", typeof(AcquireUserTitleInfo)).GetComponent<AcquireUserTitleInfo>();
				popup.Initialize("Title_NotInData", null);
				Assert.True(popup.gameObject.activeSelf);
				Assert.True(string.IsNullOrEmpty(popup.transform.Find("Frame/Text_TitleName").GetComponent<Text>().text));
			}
			finally
			{
				GameSystem.Cleanup();
			}
		}
	}
}
