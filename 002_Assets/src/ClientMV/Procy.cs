/*
 * Gives ClientMVModel short entry points that look up a module or model and forward the call
 * unchanged, grouped as analytics, local push, modal canvas and mail rewards, duel deck logging,
 * sound, partner, quest, version checks, titles and arena ranking. Analytics calls find their
 * module through GetModule, the local push schedule through GetModel, and most others through
 * GameSystem.FindModule. The mail reward call instead builds and dispatches a message that
 * ModalModule handles. GetArenaRankList builds its result itself from arena data.
 */
using UnityEngine;
using System;
using Melvezo;
using System.Collections.Generic;
using System.Threading.Tasks;
using ClientMV.UI.Modal;
using ClientMV.DeckEditor;
using ClientMV.Data;
using ClientMV.Models;
using ClientMV.Protocol;
using ClientMV.Tutorial;
using ClientMV.UI.DeckEditor;
using ClientMV.UI.Title;
using ClientMV.UI.Friend;
using ClientMV.UI.SpecialMission;
using DrasaBex;
using DrasaBex.Services;
using ClientMV.UI.InfinityMode;
using ClientMV.NotificationBanner;
using ClientMV.UI.RankingArena;
using SELRINOR;
using SELRINOR.DuelCore;
using IxmeZa;

namespace ClientMV
{
	public partial class ClientMVModel : IDataModel
	{
		#region Analytics

		public void SendAnalyticsEditorLogFilp(string discardCard)
		{
			AnalyticsModule module = GetModule<AnalyticsModule>();

			module.SendEditorLogFlip(discardCard);
		}

		public void SendAnalyticsCardDraw(string drawCard)
		{
			AnalyticsModule module = GetModule<AnalyticsModule>();

			module.SendCardDraw(drawCard);
		}

		public void SendDuelEventLog(string logType, string logData, DuelResult result = DuelResult.Lose,
			int playingTurn = 1, bool leaderSkillUse = false)
		{
			AnalyticsModule module = GetModule<AnalyticsModule>();

			module.SendDuelEventLog(logType, logData, result, playingTurn, leaderSkillUse);
		}

		public void SendAnalytics(AnalyticsModule.ANALYTICS_EVENT eventType, Dictionary<string, object> additionalData)
		{
			AnalyticsModule module = GetModule<AnalyticsModule>();

			module.SendData(eventType, additionalData);
		}

		public void SendAnalyticsSignUp(string inflowPath)
		{
			AnalyticsModule module = GetModule<AnalyticsModule>();

			module.SendSignUp(inflowPath);
		}

		/// <summary>
		/// Forwards errorType and description unchanged to the analytics module's detail error log.
		/// </summary>
		public void SendLog2SC(int errorType, string description)
		{
			AnalyticsModule module = GetModule<AnalyticsModule>();

			module.SendDetailErrorLog2CS(errorType, description);
		}

		public void MoneyControlLog(
			string moneyCategory,
			string moneyType,
			int moneyDependent,
			string moneySource,
			int moneyAmount,
			int moneyBalance,
			int moneyFreeAmount = 0,
			int moneyFreeBalance = 0)
		{
			AnalyticsModule module = GetModule<AnalyticsModule>();

			module.MoneyControlLog(
				moneyCategory,
				moneyType,
				moneyDependent,
				moneySource,
				moneyAmount,
				moneyBalance,
				moneyFreeAmount,
				moneyFreeBalance);
		}

		#endregion

		#region LocalPush

		/// <summary>
		/// Awaiting the utility's request lets callers continue only after the permission prompt
		/// has completed.
		/// </summary>
		public async Task RequestNotificationPermissions()
		{
			await ClientMV.App.Misc.AppUtility.RequestNotiPermissions();
		}

		public void SetLocalNotification()
		{
			DataModel.LocalPushModel localPushModel = GetModel<DataModel.LocalPushModel>();

			localPushModel.SetLocalPush();
		}

		#endregion

		#region Modal

		public void ChangeCanvasMode(RenderMode renderMode)
		{
			var module = GameSystem.FindModule<ModalModule>();

			module.ChangeCanvasMode(renderMode);
		}

		public void UpdateCanvasCamera()
		{
			var module = GameSystem.FindModule<ModalModule>();

			module.UpdateCanvasCamera();
		}

		/// <summary>
		/// ModalModule drops a message with an empty list, plays the reward presentation unless
		/// isSkip is set, and queues the message so the mail reward popup opens once no
		/// presentation is running; onCloseAction is handed to that popup as part of its close
		/// callback.
		/// </summary>
		public void OpenMailRewardCall(string rewardKey, List<MailRewardData> rewardDataList, bool isSkip, System.Action onCloseAction = null)
        {
			var msg = new ModalModule.OpenMailRewardCall();
			msg.RewardKey = rewardKey;
			msg.RewardDataList = rewardDataList;
			msg.OnCloseAction = onCloseAction;
			msg.IsSkipPresentation = isSkip;

			msg.Dispatch();
		}
        #endregion

        #region Duel

        public void SendBattleDeckLogToServer(DeckInfo deckInfo, int leagueType, bool isPlayer, bool isDomination)
		{
			// The duel log model is reached through the card module's own model core, not through
			// GameSystem.
			var cardModule = GameSystem.FindModule<CardModule>();
			var duelLogModel = cardModule.GetMVCore().FindModel<DuelLogModel>();

			duelLogModel.SendBattleDeckLogToServer(deckInfo, leagueType, isPlayer, isDomination);
		}

		#endregion

		#region SoundEffect

		public void PlaySFX(float volumeScale, string resourcePath)
		{
			var soundModule = GameSystem.FindModule<PresentationModule.SoundModule>();

			soundModule.OneShot(volumeScale, resourcePath, 1);
		}

		public void PlaySFX(string resourcePath)
        {
			var soundModule = GameSystem.FindModule<PresentationModule.SoundModule>();

			soundModule.OneShot(resourcePath, 1);
		}

		#endregion

		#region Partner

		public bool FindCardElement(string cardName)
		{
			var partnerModule = GameSystem.FindModule<ClientMV.CustomStage.PartnerModule>();

			return partnerModule.FindCardElement(cardName);
		}

		#endregion

		#region Quest

		public void UpdateQuest()
		{
			var questModule = GameSystem.FindModule<QuestModule>();

			questModule.Refresh();
		}

		#endregion	

		#region Version Manager

		public bool CheckVersionState()
        {
			var versionModule = GameSystem.FindModule<VersionManager.VersionManagerModule>();

			// The result is the Response() of the version manager's current version entry.
			return versionModule.CurrentVersion().Response();
		}

		public bool CheckResourceState()
		{
			var versionModule = GameSystem.FindModule<VersionManager.VersionManagerModule>();

			// True only once the version manager is in its Complete state; any other state returns
			// false.
			return versionModule.CurrentState == VersionManager.VersionManagerModule.State.Complete;
		}
		#endregion

		#region Equip

		public List<TitleRow> GetUnlockedTitles()
		{
			var titleModule = GameSystem.FindModule<TitleModule>();

			return titleModule.GetUnlockedTitles();
		}

		/// <summary>
		/// Fills the list from arenaData.GetRank, first with one entry per hundred of totalCount,
		/// then, when weightPoint is 0 or the list is still short and the rank is within 30, with
		/// filler entries up to index 29 that pass myRank where the first loop passed weightPoint.
		/// </summary>
		public List<ArenaScrollData> GetArenaRankList(ArenaInfo arenaInfo, ArenaData arenaData)
		{
			List<ArenaScrollData> rankList = new List<ArenaScrollData>();

			// Example: a totalCount of 340 gives 3.4, which rounds to 3 entries at indices 0 to 2.
			int totalCount = Mathf.RoundToInt((float)arenaInfo.totalCount / 100f);
			for (int i = 0; i < totalCount; ++i)
			{
				rankList.Add(arenaData.GetRank(i, arenaInfo.weightPoint, arenaInfo.score));
			}

			// 자신의 순위가 30등 미만일 경우 30등까지 랭크리스트 추가
			if (arenaInfo.weightPoint == 0
				|| (arenaInfo.weightPoint != 0 && (rankList.Count < 30 && arenaInfo.rank <= 30)))
			{
				// Example: rank 5 with score 120 gives myRank 4, while rank 1 or a score of 0
				// gives 0.
				var myRank = arenaInfo.rank == 1 || arenaInfo.score == 0 ? 0 : arenaInfo.rank - 1;
				// Runs 30 - totalCount times, so with 3 entries it adds indices 3 to 29 for a
				// total of 30; when totalCount is 30 or more it adds nothing.
				for (int i = 0; i < 30 - totalCount; ++i)
				{
					rankList.Add(arenaData.GetRank(totalCount + i, myRank, arenaInfo.score));
				}
			}

			return rankList;
		}

		#endregion
	}
}
