/*
 * Checks repository answers in situations the callers do not expect. The first test opens the
 * acquired-title popup for a title the data lacks. The second plays a blitz-trial daily reset
 * through a login against an in-process server. Both load DB from the test binaries first. The
 * first test uses GameSystem state, which its finally block clears. The second test waits for
 * server data, then for the screen module's Initialize message, before it reads stage clears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV;
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI.Modal;
using ClientMV.UI.Operation;
using EvtaRel;
using GameServer;
using IxmeZa;
using Melvezo;
using Newtonsoft.Json;
using SELRINOR.Network;
using Tests.Network;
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
			// The popup needs a fresh GameSystem; the finally block clears it again even if an
			// assertion fails.
			GameSystem.Initialize();
			try
			{
				var popup = SceneObjects.Build("AcquireUserTitleInfo", typeof(AcquireUserTitleInfo)).GetComponent<AcquireUserTitleInfo>();
				// The title id is absent from TitleData, so the lookup finds nothing and the texts
				// are left empty.
				popup.Initialize("Title_NotInData", null);
				Assert.True(popup.gameObject.activeSelf);
				Assert.True(string.IsNullOrEmpty(popup.transform.Find("Frame/Text_TitleName").GetComponent<Text>().text));
			}
			finally
			{
				GameSystem.Cleanup();
			}
		}

		/// <summary>
		/// Stores the stage list from each OperationMessage.Initialize, so the test can see the
		/// state the screen would show.
		/// </summary>
		private class BlitzTrialScreen : Module
		{
			public List<OperationScrollData> Stages;

			[Handler]
			private void On(OperationMessage.Initialize msg) { Stages = msg.OperationScrollDataList; }
		}

		// The blitz trial screen's daily reset (OperationMessage.ResetStage -> Stage.ResetBlitzTrial): the progress is gone, so
		// BlitzTrialDataManager.LoadProgress marks no stage cleared, whatever the screen showed before.
		[Fact]
		public void AfterTheBlitzTrialsResetNoStageIsShownCleared()
		{
			BundleResources.LocalPath = AppDomain.CurrentDomain.BaseDirectory;
			DB.PreAssetBundleInit();
			DB.PostAssetBundleInit();
			var user = new UserState(7, "tester", 3);
			var deck = JsonConvert.SerializeObject(new DeckInfo("Loki", "LokiLaufeyson", new List<CardInfo> { new CardInfo("LokiLaufeyson", 2) }));
			user.SetTrialOpponents(UserState.BlitzTrialTypeId, JsonConvert.SerializeObject(Enumerable.Range(1, 5).Select(n => new TrialOpponent("rival" + n, n, deck))));
			// Every stage id in the blitz trial table is registered for the user.
			user.AddStages("blitzTrial", DB.BlitzTrialDataManager.BlitzTrialDataTable.Keys.Select(id => id.ToString()).ToList());
			user.ResetTrial(UserState.BlitzTrialTypeId, "blitzTrial");
			GameServer.ServerDocument.Row trial = user.Document.Find(UserState.BlitzTrialTypeId, "");
			// Moves the trial's first field back by one, so the stored trial dates from the
			// previous day.
			user.Document.Update(trial, (int)trial.Fields[0] - 1, trial.Fields[1]); // dealt yesterday
			// This progress value marks exactly the first two of the five stages cleared, as the
			// first assertion shows.
			user.SetStoryProgress("blitzTrial", "800002");
			var data = new ServerDataModule();
			var screen = new BlitzTrialScreen();
			using (var net = new Connected(user, data, new StoryModule(), new StoryHistoryModule(), screen))
			{
				net.PumpUntil(() => data.User != null);
				// Registering the blitz trial scene module sends the first Initialize, which fills
				// Stages.
				Assert.True(GameSystem.DynamicRegisterModule("BlitzTrialSceneModule"));
				net.PumpUntil(() => screen.Stages != null);
				Assert.Equal(new[] { true, true, false, false, false }, screen.Stages.Select(s => s.IsClear));
				// Cleared so the next PumpUntil waits for the Initialize sent after the reset, not
				// the earlier list.
				screen.Stages = null;
				new OperationMessage.ResetStage().Dispatch();
				net.PumpUntil(() => screen.Stages != null);
			}
			// Read after the connection is disposed; the list was stored before the using block
			// ended.
			Assert.Equal(new[] { false, false, false, false, false }, screen.Stages.Select(s => s.IsClear));
		}
	}
}
