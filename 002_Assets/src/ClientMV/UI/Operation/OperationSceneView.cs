/*
 * Builds the Operation stage screen from the server's stage data and runs a live countdown to the
 * daily reset. OnInitView gives each stage icon a state, computes resetDate and shows its local
 * clock time, then restarts the countdown coroutine, which reads resetDate once a second;
 * resetDate is the only state the two share. OnShowPopup waits one second, then opens the start
 * message if the stage's Number does not exceed operationGroup's child count. OnResetStage asks
 * the server for a forced trial reset and only logs on failure.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Melvezo;
using IxmeZa;
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.Localization;
using ClientMV.UI.Modal;
using ClientMV.Sound;
using SELRINOR.Network;
using DrasaBex;
using ClientMV.AssetBundle;

using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;

namespace ClientMV.UI.Operation
{
	using static ClientMV.Data.DB;
	internal class OperationSceneView : MVUIPartBehaviour
	{
		[SceneObject("OperationGroup")]
		private GameObject operationGroup = null;
		
		[SceneObject("./Text_RemainTime")]
		private Text remainTimeText = null;
		
		[SceneObject("./Text_ResetTime")]
		private Text resetTimeText = null;		

		private Timestamp resetDate;
		/// <summary>
		/// Wraps RemainTimeChore; it is created once in Awake and cancelled in OnDestroy, so its
		/// coroutine stops with the view.
		/// </summary>
		private Chore remainTimeChore;

		protected override void Awake()
		{
			base.Awake();	
			remainTimeChore = Chore.Create(RemainTimeChore);		
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			remainTimeChore.Cancel();
		}

		[Handler]
		private void OnInitView(OperationMessage.InitStageCall msg)
		{
			// Icons are walked in child order, and the first uncleared stage becomes Currtent;
			// every later icon is Locked regardless of its clear data. With five icons where
			// stages 1 and 2 are cleared, icons 0–1 are Complete, icon 2 is Currtent and icons 3–4
			// are Locked.
			var allCleared = true;
			var iconList = operationGroup.GetComponentsInChildren<OperationStageIcon>();
			for(int i = 0; i < iconList.Length; i++)
			{
				// The stage number is one-based, so icon i maps to stage i + 1; operationDecks is
				// indexed by the same i and must hold an entry for every icon.
				var stageID = StoryModeConverter.GetStageModeIndex(StoryModeConverter.StageMode.Operation, i + 1);			
				var stageData = msg.Data[stageID];
				var opponent = OperationDataManager.operationDecks[i];
				var deckInfo =  OperationDataManager.GetDeckInfo(opponent.userName);
				var icon = iconList[i];

				if(allCleared == false)
				{
					icon.Init(OperationStageIcon.IconStatus.Locked, opponent.level, deckInfo, stageID, opponent.userName,i);
				}
				else if(stageData.ClearData.IsCleared())
				{
					icon.Init(OperationStageIcon.IconStatus.Complete, opponent.level, deckInfo, stageID, opponent.userName,i);
				}
				else
				{
					icon.Init(OperationStageIcon.IconStatus.Currtent, opponent.level, deckInfo, stageID, opponent.userName,i);
					allCleared = false;
				}
			}
			
			var serverDataModule = GameSystem.FindModule<ServerDataModule>();
			var timezoneOffset = serverDataModule.User.Account.TryRead().timezoneOffset;
			// The server reset date is shifted by the account's timezone offset, and the countdown
			// targets one day after it.
			resetDate = msg.ResetDate.ToTimestamp(timezoneOffset) + TimeSpan.FromDays(1);
				
			var localTime = System.TimeZone.CurrentTimeZone.ToLocalTime ( resetDate.ToDateTime(Timezone.UTC) );
			var am_pm = "AM";
			var hour = localTime.Hour;
			var minute = localTime.Minute;
			// Converts to 12-hour form: 15:05 becomes "PM 03:05", 12:30 stays "PM 12:30", and
			// 00:10 shows as "AM 00:10" because hour 0 is left as it is.
			if(localTime.Hour >= 12)
			{
				am_pm = "PM";
				if(hour > 12)
					hour = hour - 12;
			}
			FontManager.CheckDefaultFont(resetTimeText).text = string.Format("{0} {1:00}:{2:00}",am_pm, hour, minute);

			// Cancel comes before Execute, so the countdown restarts against the resetDate just
			// computed.
			remainTimeChore.Cancel();
			remainTimeChore.Execute();
			

			//안배된 시간으로 들어온 유저가 있으므로.. 리셋 호출.
			if(msg.IsResettable)
			{
				new OperationMessage.ResetStageCall().Dispatch();
			}
		}

		IEnumerator RemainTimeChore()
		{
			var nowTimestamp = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
			while (resetDate > nowTimestamp)
			{
				nowTimestamp = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
				var remains = resetDate - nowTimestamp;
				// Flooring the seconds drops the fraction, so 3725.6 seconds reads 01:02:05; spans
				// of a day or more print with a day prefix, such as 1.02:03:04.
				remains = TimeSpan.FromSeconds(Math.Floor(remains.TotalSeconds));
				FontManager.CheckDefaultFont(remainTimeText).text = remains.ToString();
				yield return WaitFor.Seconds(1);
			}
		}

		[Handler]
		private IEnumerator OnShowPopup(OperationMessage.ShowOperationAddIcon msg)
		{
			yield return WaitFor.Seconds(1);

			var opData = OperationDataManager.GetOperationDataByID(msg.StageID);
			if (opData.Number <= operationGroup.transform.childCount)
			{
				var notice = new ModalModule.OpenOperationStartMessage();
				notice.StageID = msg.StageID;
				notice.IsPresentationOn = false;
				notice.Dispatch();
			}
		}
		
		[Handler]
		private void OnResetStage(OperationMessage.ResetStageButtonCall msg)
		{
			var rpcModule = GameSystem.FindModule<RPCModule>();
			rpcModule.Testing.ForceResetTrialAsync(
				result => 
				{
					return;
				},
				result =>
				{
					Trace.Error("ForceResetTrialAsync is Failed: " + result.msg);
				}
			);
		}
	}
}
