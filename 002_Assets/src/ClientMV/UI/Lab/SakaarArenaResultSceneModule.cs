/*
 * Runs the result screen after a Sakaar Arena duel. The constructor only stores the outcome, seat,
 * duel parameters, rewards and history view. OnRegistered builds the rank result panel, then asks
 * SakaarArenaModule for the updated record through one of two callbacks. Each callback shows the
 * ranking panel, queues tier-change popups on PlayRewardModule and starts the reward presentation.
 * The handlers answer the screen's buttons by returning to the Sakaar deck editor or starting
 * another match. If the season is no longer running, they instead switch to the laboratory and
 * show a season-over message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClientMV.DeckEditor;
using ClientMV.DuelScene;
using ClientMV.Presentation;
using ClientMV.Protocol;
using ClientMV.UI.DuelResult;
using ClientMV.UI.Modal;
using static ClientMV.UI.PVP.ResultView;
using ClientMV.UI.Rank;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using DrasaBex;
using UnityEngine;
using KoreanFormatter = Melvezo.KoreanFormatter;
using PVPBattleRuleLaboratoryData = ClientMV.Data.PVPBattleRuleLaboratoryData;
using static ClientMV.Data.DB;
using ModalModule = ClientMV.UI.Modal.ModalModule;
using VoiceHelper = IxmeZa.VoiceHelper;

namespace ClientMV.UI.Lab
{
    internal class SakaarArenaResultSceneModule : Melvezo.Module
    {
        [Injection] private SakaarArenaModule     SakaarArenaModule;
        [Injection] private PlayRewardModule      playReward;

        private bool                 isWin;
        /// <summary>
        /// Set once a match switch is dispatched and never cleared here, so later PlayNextDuel
        /// messages are ignored.
        /// </summary>
        private bool                 isStartRanking;
        private PVPDuelSceneParameter dsParam;
        private EvtaRel.PlayerNo    myPlayerNo;
        private DuelRewardResult     rewardResult;
        /// <summary>
        /// May be null; ShowHistory only re-dispatches it when present.
        /// </summary>
        private ShowResultView       pvpData;

        public SakaarArenaResultSceneModule(bool isWin, EvtaRel.PlayerNo myPlayerNo, PVPDuelSceneParameter dsParam, DuelRewardResult rewardResult, ShowResultView pvpData)
        {
            this.isWin  = isWin;
            this.myPlayerNo = myPlayerNo;
            this.dsParam   = dsParam;
            this.pvpData    = pvpData;
            this.rewardResult = rewardResult;
        }

        public override void OnRegistered()
        {
            InitializeSakaarArenaResultUI();
        }

        private void InitializeSakaarArenaResultUI()
        {
            // Player1 reads playerA and anything else reads playerB; the enemy lookup below
            // mirrors this from the Player2 side.
            var my       = myPlayerNo == EvtaRel.PlayerNo.Player1 ? dsParam.RoomInfo.playerA : dsParam.RoomInfo.playerB;
            var myLeader = my.deckInfo.LeaderCard;

            var enemy       = myPlayerNo == EvtaRel.PlayerNo.Player2 ? dsParam.RoomInfo.playerA : dsParam.RoomInfo.playerB;
            var deckInfo    = enemy.deckInfo;
            var enemyName   = enemy.userName;
            var enemyLevel  = enemy.userLevel;

            // These are the baselines for the score delta and tier-change check, left at 0 when
            // the player had no record. For example, 1200 before and 1250 after gives a
            // ScoreVariation of 50.
            var fromScore = 0;
            var fromTierIndex = 0;

            var myRecord = my.record;
            if (myRecord != null)
            {
                var fromData = PVPBattleRuleLaboratoryDataRepository.Find(myRecord.tier);
                fromTierIndex = fromData.Index;
                fromScore = myRecord.tierScore;
            }

            new RankResultUI.Initialize
            {
                DuelType      = EvtaRel.Duel.DuelType.SakaarArena,
                IsWin         = isWin,
                IsReward      = rewardResult.Rewards.Sum(x => x.Count()) > 0,
                MyLeader      = myLeader,
                OpponentName  = enemyName,
                OpponentLevel = enemyLevel,
                OpponentDeckInfo = deckInfo,
                DropRewards = ProductData.CreateProductDataList(rewardResult.DropRewards)
            }.Dispatch();

            // The first callback gets a record and a rank, while the second gets only a record
            // that may be null.
            SakaarArenaModule.InitSakaarArenaResult((record, rank) =>
            {
                var data    = PVPBattleRuleLaboratoryDataRepository.Find(record.tier);
                // Rank falls back to 0 when the ranking has no entry for this player.
                var rankNum = rank.myInfo != null ? rank.myInfo.rank : 0;
                new RankingArenaResultUI.Initialize
                {
                    // Exp and Score both take the new tier score, and ExpMax is the upper bound of
                    // the new tier's range.
                    Rank          = rankNum,
                    TierIcon      = data.Icon,
                    Exp           = record.tierScore,
                    ExpMax        = data.RangeMax,
                    Score         = record.tierScore,
                    ScoreVariation = record.tierScore - fromScore
                }.Dispatch();

                // A differing tier index means a tier change, and a higher new index means
                // promotion. For example, 2 to 3 is up and 3 to 2 is down. With no earlier record
                // the baseline index is 0, so any tier with a nonzero index counts as a change.
                if (fromTierIndex != data.Index)
                {
                    TierChange(fromTierIndex < data.Index, data.DisplayName, CongratulationsPopup.CongraturationType.Medal);
                }
                
                // The tier popups are queued before the presentation starts, so they are already
                // waiting when it runs.
                playReward.Initialize(rewardResult.Rewards);
                playReward.PlayPresentation();
            },
            record =>
            {
                PVPBattleRuleLaboratoryData data;
                int scoreValue;
                if (record != null)
                {
                    data = PVPBattleRuleLaboratoryDataRepository.Find(record.tier);
                    scoreValue = record.tierScore;
                }
                else
                {
                    // Without a record, the first tier entry is shown with score 0. The captured
                    // fromScore is also reset to 0, so the variation comes out as 0.
                    data = PVPBattleRuleLaboratoryDataRepository.GetAllValues().First();
                    scoreValue = 0;
                    fromScore = 0;
                }
                new RankingArenaResultUI.Initialize
                {
                    Rank          = 0,
                    TierIcon      = data.Icon,
                    Exp           = scoreValue,
                    ExpMax        = data.RangeMax,
                    Score         = scoreValue,
                    ScoreVariation = scoreValue - fromScore
                }.Dispatch();
                
                if (fromTierIndex != data.Index)
                {
                    TierChange(fromTierIndex < data.Index, data.DisplayName, CongratulationsPopup.CongraturationType.Medal);
                }
                
                playReward.Initialize(rewardResult.Rewards);
                playReward.PlayPresentation();
            });
            
            // Plays the victory or defeat voice for the player's own leader.
            VoiceHelper.PlayVoice(myLeader, isWin ? VoiceHelper.VoiceType.Victory : VoiceHelper.VoiceType.Defeat);
        }
        
        /// <summary>
        /// Queues the popups for a tier change, with an optional level-up popup ahead of the
        /// promotion or demotion message. Every path ends by dispatching
        /// PlayRewardModule.OnClosePopup, either from a button or from a close action.
        /// </summary>
        private void TierChange(bool isTierUp, string displayToTier, CongratulationsPopup.CongraturationType type)
        {
            LastPlayTimeRow row = ServerDataModule.GetInstance().User.LastPlayTime.TryRead();
            // The current UTC time is only a fallback start time. It is replaced by the stored
            // Sakaar Arena play time when that exists, and otherwise an error is logged and the
            // fallback is kept.
            DrasaBex.Timestamp startTime = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);

            if (row != null && row.sakaarArena != null)
            {
                startTime = (Timestamp)row.sakaarArena;
            }
            else
            {
                Trace.Error("TierChange - row.SakaarArena 가 null 입니다");
            }

            MailModule mailModule = MailModule.GetInstance();
            string rewardKey = "SAKAAR_ARENA_PROMOTE_REWARD";
            // Promotion mail rewards are fetched by this key and the start time chosen above.
            List<MailRewardData> promoteRewards = mailModule.PopPromoteRewards(rewardKey, startTime);

            Action callback;
            
            if (isTierUp)
            {
                Action confirmAction = null;
                Action closeAction = null;

                // With rewards, the popup's reward button opens the mail reward popup, which
                // dispatches OnClosePopup when it closes. Without rewards, closing the
                // congratulations popup dispatches it directly.
                if (promoteRewards.Any())
                {
                    confirmAction = () =>
                    {
                        new ModalModule.OpenMailRewardCall
                        {
                            RewardKey = rewardKey,
                            RewardDataList = promoteRewards,
                            OnCloseAction = () => new PlayRewardModule.OnClosePopup().Dispatch()
                        }.Dispatch();
                    };
                }
                else
                {
                    closeAction = () => new PlayRewardModule.OnClosePopup().Dispatch();
                }

                callback = () => new ModalModule.OpenCongraturationsPopup
                {
                    Type = type,
                    DuelType = EvtaRel.Duel.DuelType.SakaarArena,
                    Tier = displayToTier,
                    OnClose = closeAction,
                    OnClickReward = confirmAction
                }.Dispatch();
            }
            else
            {
                // On demotion, the translated text is formatted with the new tier's display name.
                callback = () => new ModalModule.OpenDialogueMessage
                {
                    Description = string.Format(KoreanFormatter.CurrentInfo, LocalizationDataRepository.TranslateText("Text/PromotePopup/2"), displayToTier),
                    ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
                    OnConfirmAction = () => new PlayRewardModule.OnClosePopup().Dispatch()
                }.Dispatch();
            }
            
            // The level-up popup is enqueued before the tier popup.
            if (new IsLevelUp().Query())
            {
                playReward.EnqueuePopupAction(() => new LevelUpPopupMessage
                {
                    OnClickClose = () => new PlayRewardModule.OnClosePopup().Dispatch()
                }.Dispatch());
            }
            
            if (callback != null)
            {
                playReward.EnqueuePopupAction(callback);
            }
        }

        /// <summary>
        /// Coroutine run when the season has ended. It switches to the laboratory if needed, waits
        /// out any scene transition and the display, then shows a season-over message.
        /// </summary>
        private IEnumerator SwitchSceneAsyncOnSakaarArenaSeasonEnd()
        {
            var mvStateModule = Melvezo.GameSystem.FindModule<MVStateModule>();
            if (mvStateModule.CurrentState != MVStateModule.State.Laboratory)
            {
                new MVStateModule.SwitchToLaboratory().Dispatch();
            }

            // Waiting one update lets the dispatched switch begin its transition before the
            // transition check runs.
            yield return WaitFor.Update();

            var sceneTransition = Melvezo.GameSystem.FindModule<SceneTransition>();
            // A missing SceneTransition module skips the wait.
            while (sceneTransition != null && sceneTransition.InTransition())
                yield return WaitFor.Update();

            yield return WaitFor.OnDisplaying();

            new ModalModule.OpenDialogueMessage
            {
                Description = LocalizationDataRepository.TranslateText("Text/SakaarArena/SeasonOverGotoMainMenu"),
                ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm")
            }.Dispatch();
        }

        /// <summary>
        /// Back to the Sakaar deck editor while the season runs, otherwise to the season-end flow.
        /// </summary>
        [Handler]
        private void Handler(RankResultUI.GoToMenu msg)
        {
            if (SakaarArenaModule.IsRunningSeason(true))
            {
                new MVStateModule.SwitchToContentsDeckEditor
                {
                    DeckEditorDescription = new ContentsDeckEditorModule.Description
                    {
                        DeckType = EvtaRel.DeckType.Sakaar,
                        DuelType = EvtaRel.Duel.DuelType.SakaarArena
                    }
                }.Dispatch();
            }
            else
            {
                Melvezo.Chore.Execute(SwitchSceneAsyncOnSakaarArenaSeasonEnd);
            }
        }

        [Handler]
        private void Handler(RankResultUI.PlayNextDuel msg)
        {
            // Stops a repeated press from dispatching a second matching switch.
            if(isStartRanking)
            {
                return;
            }
            if(SakaarArenaModule.IsRunningSeason(true))
            {
                new MVStateModule.SwitchToMatching(EvtaRel.Duel.DuelType.SakaarArena).Dispatch();
                // Set only on the matching path, so a press during season end can still run the
                // season-end flow again.
                isStartRanking = true;
            }
            else
            {
                Melvezo.Chore.Execute(SwitchSceneAsyncOnSakaarArenaSeasonEnd);
            }
        }

        /// <summary>
        /// Once the reward presentation exits, this pushes a history entry whose back action
        /// reopens the Sakaar deck editor for Sakaar Arena.
        /// </summary>
        [Handler]
        private void Handler(PlayRewardModule.ExitPlayReward msg)
        {
            new UIHistoryModule.PushHistory
            {
                Name = "SakaarArena",
                NameKey = "Text/LaboratoryScene/Root/Canvas/NotchSupport/LaboratoryUI/ScrollRect/Viewport/Content/SakaarArena/Text_Title",
                OnBack = () =>
                {
                    new MVStateModule.SwitchToContentsDeckEditor
                    {
                        DeckEditorDescription = new ContentsDeckEditorModule.Description
                        {
                            DeckType = EvtaRel.DeckType.Sakaar,
                            DuelType = EvtaRel.Duel.DuelType.SakaarArena
                        }
                    }.Dispatch();
                }
            }.Dispatch();
        }

        [Handler]
        private void Handler(RankResultUI.ShowHistory msg)
        {
            if (pvpData != null)
            {
                pvpData.Dispatch();
            }
        }
    }
}
