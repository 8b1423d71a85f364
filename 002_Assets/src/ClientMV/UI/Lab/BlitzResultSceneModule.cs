/*
 * Shows the result screen after a Blitz duel, either for the ranked arena or for the normal tier
 * mode. On registration it reads both players from the room info and works out the starting tier
 * index and score from the player's record. It then dispatches the shared result UI and branches.
 * The arena path waits for the arena module's result callbacks before starting the reward
 * presentation, while the normal path starts it at once. A tier change queues a level-up popup, if
 * any, and then a promotion or demotion popup onto the reward module; the isRankingBlitz flag set
 * by the branch decides which history entry is pushed when the reward presentation exits.
 */
using Melvezo;
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using IxmeZa;
using SELRINOR.Network;
using EvtaRel;
using DrasaBex;
using ClientMV.Protocol;
using ClientMV.UI.DuelResult;
using ClientMV.UI.PVP;
using static ClientMV.UI.PVP.ResultView;
using ClientMV.UI.Common; 
using ClientMV.UI.Modal;
using ClientMV.UI.Rank;
using ClientMV.DuelScene;

namespace ClientMV.UI.Lab
{
    using static ClientMV.Data.DB;
    using DuelType = EvtaRel.Duel.DuelType;
    using BlitzArenaData = ClientMV.Data.BlitzArenaData;
    /// <summary>
    /// Holds the finished duel's outcome, passed in at construction; the injected modules are only
    /// used from OnRegistered onward.
    /// </summary>
    class BlitzResultSceneModule : Module
    {
        [Injection] private BlitzDuelRankingManagerModule pvpManager;
        [Injection] private BlitzArenaModule blitzArenaModule;
        [Injection] private PlayRewardModule playReward;

        /// <summary>
        /// lastWin is read only together with isWin, to decide whether the win-streak marker is
        /// shown.
        /// </summary>
        private bool isWin, lastWin;
        /// <summary>
        /// Stops a second matchmaking start while one is running; Initiate's completion callback
        /// clears it.
        /// </summary>
        private bool isStartRanking = false;
        private PlayerNo myPlayerNo;
        
        private PVPDuelSceneParameter dsParam;
        private TimeSpan elapsedTime;
        private DuelRewardResult rewardResult;
        private ShowResultView pvpData;

        /// <summary>
        /// Tier from the last season data; the normal path shows it as the destination tier and
        /// compares its Index with the starting index.
        /// </summary>
        private PVPTierData toTier;

        /// <summary>
        /// Set by ToRankinBlitz or ToNormalBlitz and read when the reward presentation exits, to
        /// pick the history entry.
        /// </summary>
        private bool isRankingBlitz;

        public BlitzResultSceneModule(bool isWin, bool lastWin, PlayerNo myPlayerNo, PVPDuelSceneParameter dsParam, TimeSpan elapsedTime, DuelRewardResult rewardResult, ShowResultView pvpData)
        {
            this.isWin = isWin;
            this.lastWin = lastWin;
            this.myPlayerNo = myPlayerNo;
            this.dsParam = dsParam;
            this.elapsedTime = elapsedTime;
            this.rewardResult = rewardResult;
            this.pvpData = pvpData;
        }

        // 결과 장면의 ModuleSetup 이 이름으로 등록할 때: MVStateModule 이 보낸 결과(SwitchToBlitzResult, ResultToShow)를 보여 줍니다
        public BlitzResultSceneModule() : this((MVStateModule.SwitchToBlitzResult)GameSystem.FindModule<MVStateModule>().ResultToShow)
        {
        }

        /// <summary>
        /// Unpacks the message into the main constructor; the parameterless constructor's cast
        /// throws InvalidCastException if ResultToShow holds another message type.
        /// </summary>
        private BlitzResultSceneModule(MVStateModule.SwitchToBlitzResult msg) : this(msg.IsWin, msg.LastWin, msg.MyPlayerNo, msg.DsParam, msg.ElapsedTime, msg.RewardResult, msg.PvpData)
        {
        }

        public override void OnRegistered()
        {
            InitializeBlitzResultUI();
        }

        #region MESSAGE
        [Handler]
        void Handler(RankResultUI.GoToMenu msg)
        {
            // In the competition arena, going back to the menu is ignored while no season is
            // running; normal Blitz always switches state.
            if(blitzArenaModule.IsCompetitionArena())
                if(!blitzArenaModule.IsRunningSeason())
                    return;
            new MVStateModule.SwitchToState(MVStateModule.State.Blitz).Dispatch();
        }

        [Handler]
        void Handler(RankResultUI.PlayNextDuel msg)
        {
            if (blitzArenaModule.IsCompetitionArena())
                if (!blitzArenaModule.IsRunningSeason())
                    return;
            // Only the first request starts matchmaking; repeated clicks do nothing until the
            // callback resets the flag.
            if(!isStartRanking)
            {
                pvpManager.Initiate( () => { isStartRanking = false; } );
                isStartRanking = true;
            }
        }

        [Handler]
        void Handler(PlayRewardModule.ExitPlayReward msg)
        {
            new UIHistoryModule.PushHistory
            {
                // Name and NameKey both follow isRankingBlitz, so the history entry matches the
                // mode that was shown.
                Name = isRankingBlitz ? "RankingBlitz" : "Blitz",
                NameKey = !isRankingBlitz ? "Text/UIHistory/UIHistoryData/Name/SlotPVP" : "Text/UIHistory/UIHistoryData/Name/RankingBlitz",
                OnBack = () =>
                {
                    // Same season check as the menu handler, applied when the user later goes back
                    // through history.
                    if (blitzArenaModule.IsCompetitionArena())
                        if (!blitzArenaModule.IsRunningSeason())
                            return;
                    new MVStateModule.SwitchToState(MVStateModule.State.Blitz).Dispatch();
                },
            }.Dispatch();
        }

        [Handler]
        void Handler(RankResultUI.ShowHistory msg)
        {
            // pvpData may be null, in which case the history request does nothing.
            if(pvpData != null)
                pvpData.Dispatch();
        }
        #endregion

        void InitializeBlitzResultUI()
        {
            // Player1 maps to playerA and any other value to playerB.
            var myPlayerInfo = myPlayerNo == PlayerNo.Player1 ? dsParam.RoomInfo.playerA : dsParam.RoomInfo.playerB;
            var myName = myPlayerInfo.userName;
            var myLeader = myPlayerInfo.deckInfo.LeaderCard;

            // The inverse test picks the other side: Player2 gets playerA as opponent, and every
            // other value gets playerB.
            var opponentPlayerInfo = myPlayerNo == PlayerNo.Player2 ? dsParam.RoomInfo.playerA : dsParam.RoomInfo.playerB;
            var opponentDeckInfo = opponentPlayerInfo.deckInfo;
            var opponentName = opponentPlayerInfo.userName;

            var lastPVPSeasonData = pvpManager.GetLastSeasonData();
            toTier = BlitzPVPTierDataRepository.Find(lastPVPSeasonData.tier);

            var fromScore = 0;
            var fromTierIndex = 0;
            PVPTierData fromNormalTier = null;
            var myRecord = myPlayerInfo.record;
            // With no record, the start stays at tier index 0, score 0 and no normal tier.
            if (myRecord != null)
            {
                // The record's tier is looked up in the normal tier table first; if it is not
                // there, it is treated as an arena band and the band's Index is used instead.
                fromNormalTier = BlitzPVPTierDataRepository.Find(myRecord.tier);
                if (fromNormalTier == null)
                {
                    var band = BlitzArenaDataRepository.Find(myRecord.tier);
                    fromTierIndex = band.Index;
                }
                else
                {
                    fromTierIndex = fromNormalTier.Index;
                }

                fromScore = myRecord.tierScore;
            }
            
            new RankResultUI.Initialize
            {
                DuelType = blitzArenaModule.IsCompetitionArena() ? DuelType.BlitzArena : DuelType.BlitzPVP,
                IsWin = isWin,
                IsReward = rewardResult.Rewards.Select(_ => _.Count()).Sum() > 0,
                MyLeader = myLeader,
                ToTier = toTier,
                DropRewards = ProductData.CreateProductDataList(rewardResult.DropRewards),
            }.Dispatch();
            

            // In the arena, the reward presentation starts only inside the arena result callback;
            // in normal Blitz it starts right after the result UI is set up.
            if (blitzArenaModule.IsCompetitionArena())
            {
                ToRankinBlitz(fromNormalTier, fromScore, fromTierIndex, () =>
                {
                    playReward.Initialize(rewardResult.Rewards);
                    playReward.PlayPresentation();
                });

            }
            else
            {
                ToNormalBlitz(fromNormalTier, fromTierIndex, myName, opponentName, opponentDeckInfo, lastPVPSeasonData.tierScore);
                playReward.Initialize(rewardResult.Rewards);
                playReward.PlayPresentation();
            }
            // The leader's win or lose voice is requested after the branch, so in the arena it may
            // play before the arena callback has run.
            VoiceHelper.PlayVoice(myLeader, isWin ? VoiceHelper.VoiceType.Win : VoiceHelper.VoiceType.Lose, -1, 0f);
        }

        /// <summary>
        /// Passes two callbacks to the arena module: the first gets a record and the ranking, the
        /// second only a record. Both show the arena result, check for a tier change and then run
        /// onComplete.
        /// </summary>
        void ToRankinBlitz(PVPTierData fromNormalTier, int fromScore, int fromTierIndex, Action onComplete)
        {
            isRankingBlitz = true;

            blitzArenaModule.InitBlitzArenaResult((record, rank) => 
            {
                var toPVPData = BlitzArenaDataRepository.Find(record.tier);

                // A missing myInfo is shown as rank 0.
                var myRank = rank.myInfo == null ? 0 : rank.myInfo.rank;


                // Coming from a normal tier, the arena score counts as all new. For example,
                // tierScore 120 gives a ScoreVariation of 120.
                if (fromNormalTier != null)
                    fromScore = 0;

                new RankingArenaResultUI.Initialize
                {
                    Rank = myRank,
                    TierIcon = toPVPData.Icon,
                    Exp = record.tierScore,
                    ExpMax = toPVPData.RangeMax,
                    Score = record.tierScore,
                    ScoreVariation = record.tierScore - fromScore
                }.Dispatch();

                // A higher band Index means promotion; a lower one leads to the plain dialogue in
                // TierChange.
                if (fromTierIndex != toPVPData.Index)
                {
                    TierChange(fromTierIndex < toPVPData.Index, toPVPData.DisplayName, CongratulationsPopup.CongraturationType.Medal);
                }

                onComplete.Invoke();
            }, record =>
            {
                var toPVPData = default(BlitzArenaData);
                var currentScore = 0;

                // A record is used only when the player did not start in a normal tier. Otherwise
                // the first arena band is shown with a fixed score of 100 and a variation of 100.
                if (record != null && fromNormalTier == null)
                {
                    toPVPData = BlitzArenaDataRepository.Find(record.tier);
                    currentScore = record.tierScore;
                }
                else
                {
                    toPVPData = BlitzArenaDataRepository.GetAllValues().First();
                    currentScore = 100;
                    fromScore = 0;
                }

                new RankingArenaResultUI.Initialize
                {
                    Rank = 0,
                    TierIcon = toPVPData.Icon,
                    Exp = currentScore,
                    ExpMax = toPVPData.RangeMax,
                    Score = currentScore,
                    ScoreVariation = currentScore - fromScore
                }.Dispatch();

                if (fromTierIndex != toPVPData.Index)
                {
                    TierChange(fromTierIndex < toPVPData.Index, toPVPData.DisplayName, CongratulationsPopup.CongraturationType.Medal);
                }

                onComplete.Invoke();
            });

        }

        void ToNormalBlitz(PVPTierData fromNormalTier, int fromTierIndex, string myName, string opponentName, DeckInfo opponentDeckInfo, int tierScore)
        {
            isRankingBlitz = false;

            // The streak marker needs a known starting normal tier with a positive StreakBonus,
            // plus wins in both this duel and the last one.
            var streakBonus = fromNormalTier != null && fromNormalTier.StreakBonus > 0;

            new RankPVPResultUI.Initialize
            {
                IsWinStreak = isWin && lastWin ? streakBonus : false,
                MyName = myName,
                OpponentName = opponentName,
                OpponentDeckInfo = opponentDeckInfo,
                PlayTime = elapsedTime,
                ToScore = tierScore,
                ToTier = toTier,
            }.Dispatch();


            // The tier is shown as Index + 1, so index 4 is displayed as "5".
            if (fromTierIndex != toTier.Index)
            {
                TierChange(fromTierIndex < toTier.Index, (toTier.Index + 1).ToString(), CongratulationsPopup.CongraturationType.Text);
            }

        }

        /// <summary>
        /// Picks the promotion reward key and play time, pops any matching promotion mail rewards
        /// and queues the popups onto the reward module.
        /// </summary>
        void TierChange(bool isTierUp, string displayToTier, CongratulationsPopup.CongraturationType type)
        {
            var serverData = ServerDataModule.GetInstance();
            var nowPlayTime = serverData.User.LastPlayTime.TryRead();
            // Current UTC time is the fallback when no stored play time applies.
            var promotePlayTime = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
            var mail = MailModule.GetInstance();

            var key = "";
            var promoteRewards = new List<MailRewardData>();

            if (blitzArenaModule.IsCompetitionArena())
            {
                // In the arena, a stored arena play time selects the arena reward key. Without
                // one, it falls back to the PVP key and PVP play time, the same as the normal
                // mode.
                if (nowPlayTime != null && nowPlayTime.blitzArena.HasValue)
                {
                    promotePlayTime = nowPlayTime.blitzArena.Value;
                    key = "BLITZ_ARENA_PROMOTE_REWARD";
                    promoteRewards = mail.PopPromoteRewards(key, promotePlayTime);
                }
                else
                {
                    if (nowPlayTime != null && nowPlayTime.blitzPVP.HasValue)
                    {
                        promotePlayTime = nowPlayTime.blitzPVP.Value;
                    }
                    else
                    {
                        Trace.Error("TierChange - row.blitzPVP 가 null 입니다");
                    }
                    key = "BLITZ_PVP_PROMOTE_REWARD";
                    promoteRewards = mail.PopPromoteRewards(key, promotePlayTime);
                }
            }
            else
            {
                if (nowPlayTime != null && nowPlayTime.blitzPVP.HasValue)
                {
                    promotePlayTime = nowPlayTime.blitzPVP.Value;
                }
                else
                {
                    Trace.Error("TierChange - row.blitzPVP 가 null 입니다");
                }
                key = "BLITZ_PVP_PROMOTE_REWARD";
                promoteRewards = mail.PopPromoteRewards(key, promotePlayTime);
            }


            // Used when the tier did not go up: a plain dialogue with the new tier formatted into
            // a localized text, whose confirm closes the popup step.
            Action congraturationPopupAction = () =>
            {
                new ModalModule.OpenDialogueMessage
                {
                    Description = string.Format(KoreanFormatter.CurrentInfo, $"{LocalizationDataRepository.TranslateText("Text/PromotePopup/4")}", displayToTier),
                    ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                    OnConfirmAction = () => new PlayRewardModule.OnClosePopup().Dispatch(),
                }.Dispatch();
            };

            Action popupAction;

            if(isTierUp)
            {
                var confirmAction = default(Action);
                var closeAction = default(Action);

                // With rewards, the popup's reward button opens the mail reward and its close ends
                // the popup step. Without rewards, closing the popup ends it directly.
                if (promoteRewards.Any())
                {
                    confirmAction = () => new ModalModule.OpenMailRewardCall
                    {
                        RewardKey = key,
                        RewardDataList = promoteRewards,
                        OnCloseAction = () => new PlayRewardModule.OnClosePopup().Dispatch()
                    }.Dispatch();
                }
                else
                {
                    closeAction = () => new PlayRewardModule.OnClosePopup().Dispatch();
                }

                popupAction = () => new ModalModule.OpenCongraturationsPopup
                {
                    Type = type,
                    DuelType = type == CongratulationsPopup.CongraturationType.Medal ? DuelType.BlitzArena : DuelType.BlitzPVP,
                    Tier = displayToTier,
                    OnClose = closeAction,
                    OnClickReward = confirmAction
                }.Dispatch();
            }
            else
            {
                popupAction = congraturationPopupAction;
            }

            // The level-up popup is enqueued before the tier popup, and each one ends by
            // dispatching OnClosePopup.
            if (new IsLevelUp().Query())
            {
                playReward.EnqueuePopupAction(() => new LevelUpPopupMessage
                {
                    OnClickClose = () => new PlayRewardModule.OnClosePopup().Dispatch()
                }.Dispatch());
            }

            if (popupAction != null)
            {
                playReward.EnqueuePopupAction(popupAction);
            }
        }
    }
}
