/*
 * Shows the result screen after a ranked duel, either for the competition arena or for normal
 * ranking PVP. The scene module takes its data from the constructor or from MVStateModule's
 * ResultToShow. On registration it reads both players' info and the pre-duel tier, and sends a
 * shared result UI. It then takes the arena or normal path; each path dispatches its own UI and
 * starts the reward presentation. Tier changes and level-ups queue popups on PlayRewardModule. The
 * chosen path sets isRankingArena, and the handler for leaving the reward presentation reads it to
 * pick the history entry.
 */
using System;
using System.Linq;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Protocol;
using ClientMV.UI.DuelResult;
using ClientMV.UI.Modal;
using static ClientMV.UI.PVP.ResultView;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using UnityEngine;

namespace ClientMV.UI.Rank
{
	using static ClientMV.Data.DB;
	using DuelType = EvtaRel.Duel.DuelType;
	using CompetitiveArenaData = ClientMV.Data.CompetitiveArenaData;
	public class RankResultSceneModule : Module
	{
		/// <summary>
		/// These injected modules are used from OnRegistered onward, so they must be present by
		/// then.
		/// </summary>
		[Melvezo.Injection] private DuelRankingManagerModule pvpManager;
		[Melvezo.Injection] private RankingArenaModule rankingArenaModule;
		[Melvezo.Injection] private PlayRewardModule playReward;

		private bool isWin;
		private bool lastWin;
		private bool isStartRanking;
		private PlayerNo myPlayerNo;
		private PVPDuelSceneParameter dsParam;
		private TimeSpan elapsedTime;
		private DuelRewardResult rewardResult;
		private ShowResultView pvpData;
		/// <summary>
		/// This is the post-duel tier from the last season record, shared by ToNormalArena and
		/// TierChange.
		/// </summary>
		PVPTierData toTier;
		bool isRankingArena = false;

		public RankResultSceneModule(bool isWin, bool lastWin, PlayerNo myPlayerNo, PVPDuelSceneParameter dsParam,
			TimeSpan elapsedTime, DuelRewardResult rewardResult, ShowResultView pvpData)
		{
			this.isWin = isWin;
			this.lastWin = lastWin;
			this.myPlayerNo = myPlayerNo;
			this.dsParam = dsParam;
			this.elapsedTime = elapsedTime;
			this.rewardResult = rewardResult;
			this.pvpData = pvpData;
		}

		// 결과 장면의 ModuleSetup 이 이름으로 등록할 때: MVStateModule 이 보낸 결과(SwitchToRankResult, ResultToShow)를 보여 줍니다
		public RankResultSceneModule() : this((MVStateModule.SwitchToRankResult)GameSystem.FindModule<MVStateModule>().ResultToShow)
		{
		}

		/// <summary>
		/// Unpacks the result message into the main constructor.
		/// </summary>
		private RankResultSceneModule(MVStateModule.SwitchToRankResult msg) : this(msg.IsWin, msg.LastWin, msg.MyPlayerNo, msg.DsParam, msg.ElapsedTime, msg.RewardResult, msg.PvpData)
		{
		}

		public override void OnRegistered()
		{
			InitializeRankResultUI();
		}

		[Melvezo.Handler]
		private void Handler(RankResultUI.GoToMenu msg)
		{
			// While in the competition arena, menu navigation is ignored unless the season is
			// running.
			if (rankingArenaModule.IsCompetitionArena() && !rankingArenaModule.IsRunningSeason(true)) return;
			new MVStateModule.SwitchToState(MVStateModule.State.RankStandby).Dispatch();
		}

		[Melvezo.Handler]
		private void Handler(RankResultUI.PlayNextDuel msg)
		{
			if (rankingArenaModule.IsCompetitionArena() && !rankingArenaModule.IsRunningSeason(true)) return;
			// The flag blocks a second Initiate call until the completion callback clears it.
			if (!isStartRanking)
			{
				pvpManager.Initiate(() => { isStartRanking = false; });
				isStartRanking = true;
			}
		}

		[Melvezo.Handler]
		private void Handler(PlayRewardModule.ExitPlayReward msg)
		{
			// The flag is set by whichever result path ran during initialization.
			if (isRankingArena)
			{
				var history = new UI.UIHistoryModule.PushHistory();
				history.Name = "RankingArena";
				history.NameKey = "Text/UIHistory/UIHistoryData/Name/RankingArena";
				history.OnBack = (() =>
				{
					if (!rankingArenaModule.IsRunningSeason(true)) return;
					new MVStateModule.SwitchToState(MVStateModule.State.RankStandby).Dispatch();
				});
				history.Dispatch();
			}
			else
			{
				var history = new UI.UIHistoryModule.PushHistory();
				history.Name = "Rank";
				history.NameKey = "Text/UIHistory/UIHistoryData/Name/Rank";
				history.OnBack = () => { new MVStateModule.SwitchToState(MVStateModule.State.RankStandby).Dispatch(); };
				history.Dispatch();
			}
		}

		[Melvezo.Handler]
		private void Handler(RankResultUI.ShowHistory msg)
		{
			// With no history data, the request does nothing.
			if (pvpData != null)
				pvpData.Dispatch();
		}

		private void InitializeRankResultUI()
		{
			// A nonzero player number picks playerB as the local player's entry.
			var myInfo = myPlayerNo != 0 ? dsParam.RoomInfo.playerB : dsParam.RoomInfo.playerA;
			var myName = myInfo.userName;
			string myLeader = myInfo.deckInfo.LeaderCard;

			// The opponent is playerA only when the local player is Player2; otherwise it is
			// playerB.
			PVPUserInfo opponentUserInfo =
				myPlayerNo != PlayerNo.Player2 ? dsParam.RoomInfo.playerB : dsParam.RoomInfo.playerA;
			DeckInfo toDeckInfo = opponentUserInfo.deckInfo;
			string opponentName = opponentUserInfo.userName;

			SeasonRecordRow seasonData = pvpManager.GetLastSeasonData();
			toTier = DuelPVPTierDataRepository.Find(seasonData.tier);

			int fromScore = 0;
			int fromTierIndex = 0;
			PVPTierData fromNormalTier = null;

			// With no record, the pre-duel values stay at score 0, tier index 0 and no normal
			// tier.
			var record = myInfo.record;
			if (record != null)
			{
				// The tier id is looked up in the PVP tier table first and then in the arena
				// table. A non-null fromNormalTier therefore means the player came from a normal
				// tier.
				fromNormalTier = DuelPVPTierDataRepository.Find(record.tier);
				if (fromNormalTier == null)
				{
					var arenaData = CompetitiveArenaDataRepository.Find(record.tier);
					fromTierIndex = arenaData.Index;
				}
				else
				{
					fromTierIndex = fromNormalTier.Index;
				}

				fromScore = record.tierScore;
			}


			new RankResultUI.Initialize
			{
				// Rewards exist if the item counts of all reward groups add up to more than zero.
				// For example, groups of 0 and 2 give 2.
				DuelType = rankingArenaModule.IsCompetitionArena() ? DuelType.RankingArena : DuelType.RankingPVP,
				IsWin = isWin,
				IsReward = rewardResult.Rewards.Sum(_ => _.Count()) > 0,
				MyLeader = myLeader,
				ToTier = toTier,
				DropRewards = ProductData.CreateProductDataList(rewardResult.DropRewards),
			}.Dispatch();

			if (rankingArenaModule.IsCompetitionArena())
			{
				// On the arena path, the reward presentation starts only after the arena result
				// callback runs. The normal path starts it right away.
				ToRankinArena(fromNormalTier, fromScore, fromTierIndex, () =>
				{
					playReward.Initialize(rewardResult.Rewards);
					playReward.PlayPresentation();
				});
			}
			else
			{
				ToNormalArena(fromNormalTier, fromTierIndex, myName, opponentName, toDeckInfo, seasonData.tierScore);
				playReward.Initialize(rewardResult.Rewards);
				playReward.PlayPresentation();
			}

			// The level-up popup goes into the same PlayRewardModule queue as the tier-change
			// popups.
			if (new IsLevelUp().Query())
			{
				playReward.EnqueuePopupAction(() =>
				{
					new LevelUpPopupMessage
					{
						OnClickClose = (() => { new PlayRewardModule.OnClosePopup().Dispatch(); })
					}.Dispatch();
				});
			}

			VoiceHelper.PlayVoice(myLeader, isWin ? VoiceHelper.VoiceType.ScoreboardWin : VoiceHelper.VoiceType.ScoreboardLose);
		}

		private void ToRankinArena(PVPTierData fromNormalTier, int fromScore, int fromTierIndex, System.Action onComplete)
		{
			// The exit-reward handler reads this flag to push the RankingArena history entry.
			isRankingArena = true;

			rankingArenaModule.InitRankingArenaResult(
				(record, rank) =>
				{
					var toArenaTier = CompetitiveArenaDataRepository.Find(record.tier);
					// With no own entry in the ranking, the rank shown is 0.
					var rankNum = rank.myInfo == null ? 0 : rank.myInfo.rank;
					
					// Coming from a normal tier, the whole arena score counts as gained. A
					// tierScore of 120 shows a variation of 120.
					if (fromNormalTier != null)
						fromScore = 0;

					new RankingArenaResultUI.Initialize
					{
						Rank = rankNum,
						TierIcon = toArenaTier.Icon,
						Exp = record.tierScore,
						ExpMax = toArenaTier.RangeMax,
						Score = record.tierScore,
						ScoreVariation = record.tierScore - fromScore,
					}.Dispatch();

					// The tier counts as raised when the new arena index is greater than the
					// previous index.
					if (fromTierIndex != toArenaTier.Index)
					{
						// 티어 변경 경축
						TierChange(fromTierIndex < toArenaTier.Index, toArenaTier.DisplayName,
							CongratulationsPopup.CongraturationType.Medal);
					}

					onComplete();
				},
				(record) =>
				{
					CompetitiveArenaData arenaData = null;
					int arenaScore = 0;

					if (record != null && fromNormalTier == null)
					{
						arenaData = CompetitiveArenaDataRepository.Find(record.tier);
						arenaScore = record.tierScore;
					}
					else
					{
						arenaData = CompetitiveArenaDataRepository.GetAllValues().First();
						arenaScore = 100;
						fromScore = 0;
					}

					new RankingArenaResultUI.Initialize
					{
						Rank = 0,
						TierIcon = arenaData.Icon,
						Exp = arenaScore,
						ExpMax = arenaData.RangeMax,
						Score = arenaScore,
						ScoreVariation = arenaScore - fromScore,
					}.Dispatch();

					if (fromTierIndex != arenaData.Index)
					{
						TierChange(fromTierIndex < arenaData.Index, arenaData.DisplayName,
							CongratulationsPopup.CongraturationType.Medal);
					}

					onComplete();
				});
		}

		private void ToNormalArena(PVPTierData fromNormalTier, int fromTierIndex, string myName, string opponentName, DeckInfo opponentDeckInfo, int tierScore)
		{
			isRankingArena = false;
			
			// A win streak is shown only when both this duel and the last were wins and the
			// previous normal tier grants a streak bonus.
			var isStreak = fromNormalTier != null && fromNormalTier.StreakBonus > 0;
			new RankPVPResultUI.Initialize
			{
				IsWinStreak = isWin && lastWin && isStreak,
				MyName = myName,
				OpponentName = opponentName,
				OpponentDeckInfo = opponentDeckInfo,
				PlayTime = elapsedTime,
				ToScore = tierScore,
				ToTier = toTier,
			}.Dispatch();

			if (fromTierIndex != toTier.Index)
			{
				// 티어 변경 경축
				TierChange(fromTierIndex < toTier.Index, (toTier.Index + 1).ToString(),
					CongratulationsPopup.CongraturationType.Text);
			}
		}

		void TierChange(bool isTierUp, string displayToTier, CongratulationsPopup.CongraturationType type)
		{
			var serverDataModule = ServerDataModule.GetInstance();

			// Rewards are looked up at the arena play time when it exists; otherwise the current
			// UTC time is used and an error is logged.
			var playTime = serverDataModule.User.LastPlayTime.TryRead();
			var now = DrasaBex.Timestamp.FromDateTime(DateTime.UtcNow, DrasaBex.Timezone.UTC);
			if (playTime != null && playTime.arena != null)
			{
				now = playTime.arena.Value;
			}
			else
			{
				Trace.Error("TierChange - row.arena 가 null 입니다");
			}

			var mailModule = MailModule.GetInstance();
			var key = "RANKING_PVP_PROMOTE_REWARD";
			var promoteRewards = mailModule.PopPromoteRewards(key, now);

			Action failAction = null;
			if (isTierUp)
			{
				Action confirmAction = null;
				Action closeAction = null;
				// With rewards, the popup's reward button opens the mail reward modal, and closing
				// that modal ends the popup step. Without rewards, closing the congratulations
				// popup ends it directly.
				if (promoteRewards.Any())
				{
					confirmAction = () =>
					{
						new ModalModule.OpenMailRewardCall
						{
							RewardKey = key,
							RewardDataList = promoteRewards,
							OnCloseAction = (() => { new PlayRewardModule.OnClosePopup().Dispatch(); })
						}.Dispatch();
					};
				}
				else
				{
					closeAction = () => { new PlayRewardModule.OnClosePopup().Dispatch(); };
				}

				failAction = ()=>
				{
					new ModalModule.OpenCongraturationsPopup
					{
						Type = type,
						DuelType = (type == CongratulationsPopup.CongraturationType.Text) ? DuelType.RankingPVP : DuelType.RankingArena,
						Tier = displayToTier,
						OnClose = closeAction,
						OnClickReward = confirmAction
					}.Dispatch();
				};

				// Unlike the queued popups, the rating message is dispatched at once when toTier's
				// index is 1, the preferences are ready and "rating_complete" is empty.
				if (toTier.Index == 1)
				{
					PlayerPrefsModule prefsModule = GameSystem.FindModule<PlayerPrefsModule>();
					if (prefsModule != null && prefsModule.PlayerPrefsReady())
					{
						string ratingComplete = prefsModule.GetString("rating_complete", string.Empty);
						if (string.IsNullOrEmpty(ratingComplete))
						{
							new ModalModule.OpenRatingMessage().Dispatch();
						}
					}
				}
			}
			else
			{
				// On a tier drop, a dialogue shows the translated text formatted with the new
				// tier.
				failAction = () =>
				{
					new ModalModule.OpenDialogueMessage
					{
						Description = string.Format(Melvezo.KoreanFormatter.CurrentInfo,
							LocalizationDataRepository.TranslateText("Text/PromotePopup/2"), displayToTier),
						ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
						OnConfirmAction = () => { new PlayRewardModule.OnClosePopup().Dispatch(); }
					}.Dispatch();
				};
			}

			// The popup is queued rather than shown, so PlayRewardModule decides when it appears
			// during the presentation.
			if (failAction != null)
			{
				playReward.EnqueuePopupAction(failAction);
			}
		}
	}
}
