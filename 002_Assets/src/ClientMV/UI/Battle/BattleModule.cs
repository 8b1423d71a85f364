/*
 * Drives the battle menu: on registration it finds each banner's status selectors, lights
 * new-content marks, and runs InitUnlock as a restartable chore. InitUnlock hides locked features,
 * reads arena season and reward data, waits for that read to finish, then sets the unlock look of
 * the random PVP and challenge banners. Mode click messages share one pattern: play the click
 * sound, return early if an unlock query answers that the mode is unavailable, clear that mode's
 * red dot, switch state or open a deck popup, and send a Tapjoy placement. The arena rank, record
 * and season number kept by InitUnlock feed the popup built when an arena reward is received.
 */
using System;
using System.Collections;
using System.Linq;
using Melvezo;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Protocol;
using ClientMV.ReddotIndicator;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using SELRINOR.Network;
using UnityEngine;
using ReddotMsg = ClientMV.ReddotIndicator.ReddotIndicatorModule;

namespace ClientMV.UI.Battle
{
    using static ClientMV.Data.DB;
    public class BattleModule : Module
    {
        [Injection]
        private ReddotIndicatorModule indicatorModule;
        [Injection]
        private ServerDataModule      serverDataModule;
        [Injection]
        private DeckModule            deckModule;
        /// <summary>
        /// Supplies the season info, reward info and reward claim used by InitUnlock and the
        /// ReceiveArenaReward handler.
        /// </summary>
        [Injection]
        private ChallengeModule       arenaModule;

        /// <summary>
        /// Banner roots are bound by scene object name; InitButton reads their StatusSelectors and
        /// InitUnlock passes their parents to the unlock calls.
        /// </summary>
        [SceneObject("AIPractice")]
        private GameObject aiBanner;

        [SceneObject("SpecialMission")]
        private GameObject specialMission;

        [SceneObject("Challenge")]
        private GameObject challengeBanner;

        [SceneObject("RandomPVP")]
        private GameObject randomPVPBanner;

        [SceneObject("AdvancedArena")]
        private GameObject advancedArenaBanner;

        [SceneObject("RankPVP")]
        private GameObject rankPVPBanner;

        /// <summary>
        /// Dispatching this message cancels and reruns InitUnlock through unlockChore.
        /// </summary>
        public class RefreshUnlock : MessageBase
        {
        }

        /// <summary>
        /// Set in InitButton. The two unlock selectors sit on the banners themselves and take
        /// Unlock or LowLevel; the rest sit on each banner's StartButton child and show the new
        /// mark.
        /// </summary>
        private StatusSelector challengeUnlockSelector;
        private StatusSelector randomPVPUnlockSelector;
        private StatusSelector aiStartButton;
        private StatusSelector specialMissionButton;
        private StatusSelector challengeStartButton;
        private StatusSelector randomPVPStartButton;
        private StatusSelector advancedArenaStartButton;
        private StatusSelector rankPVPStartButton;

        /// <summary>
        /// Filled by the arena reward read in InitUnlock and read later by the reward popup. A null
        /// rank is shown there as 0.
        /// </summary>
        private int? arenaRank;
        private int arenaSeasonNumber;
        private ChallengeSeasonRecordRow arenaSeasonRecord;

        /// <summary>
        /// Sent from the inner arena callback once reward info arrives, releasing InitUnlock from
        /// its wait.
        /// </summary>
        public class InitializeWait : MessageBase
        {
        }

        /// <summary>
        /// Holds InitUnlock so the RefreshUnlock handler can cancel it and start it again.
        /// </summary>
        private Chore unlockChore;

        public override void OnRegistered()
        {
            // InitButton must run first, because InitIndicator and InitUnlock both use the
            // selectors it looks up.
            InitButton();
            InitIndicator();

            unlockChore = Chore.Create(InitUnlock);
            unlockChore.Execute();

            // This placement is sent every time the module registers, before InitUnlock has
            // finished.
            new ToyModule.CreateTapjoyPlacement { placementID = "EnterBattle1" }.Dispatch();
        }

        private void InitButton()
        {
            challengeUnlockSelector = challengeBanner.GetComponent<StatusSelector>();
            randomPVPUnlockSelector = randomPVPBanner.GetComponent<StatusSelector>();

            aiStartButton = aiBanner.FindChildByName<StatusSelector>("StartButton");
            // Unlike the other start buttons, this one is looked up with FindChild rather than
            // FindChildByName.
            specialMissionButton = specialMission.FindChild<StatusSelector>("StartButton");
            challengeStartButton = challengeBanner.FindChildByName<StatusSelector>("StartButton");
            randomPVPStartButton = randomPVPBanner.FindChildByName<StatusSelector>("StartButton");
            advancedArenaStartButton = advancedArenaBanner.FindChildByName<StatusSelector>("StartButton");
            rankPVPStartButton = rankPVPBanner.FindChildByName<StatusSelector>("StartButton");
        }

        private IEnumerator InitUnlock()
        {
            // Each hide call targets the banner's parent, so the call works on the whole banner
            // slot rather than only the banner object.
            new UnlockMessage.FeatureHideCall
            {
                FeatureKey = "AIPractice",
                FeatureObject = aiBanner.transform.parent.gameObject
            }.Dispatch();

            new UnlockMessage.FeatureHideCall
            {
                FeatureKey = "Matching",
                FeatureObject = randomPVPBanner.transform.parent.gameObject
            }.Dispatch();

            new UnlockMessage.FeatureHideCall
            {
                FeatureKey = "Operation",
                FeatureObject = challengeBanner.transform.parent.gameObject
            }.Dispatch();

            new UnlockMessage.FeatureHideCall
            {
                FeatureKey = "ArenaPreparation",
                FeatureObject = advancedArenaBanner.transform.parent.gameObject
            }.Dispatch();

            // Rank PVP's slot goes through FeatureMatrix directly instead of a hide call.
            FeatureMatrix.SetFeatureButtonState("RankStandby", rankPVPBanner.transform.parent.gameObject);

            // Reward info is read only after season info arrives, because the inner callback needs
            // season_ to parse the season number. If arenaModule is null by then, InitializeWait
            // is never sent and this coroutine keeps waiting.
            arenaModule.ReadSeasonInfo((season_, schedule_) =>
            {
                if (arenaModule != null)
                {
                    arenaModule.ReadRewardInfo((isAvailable, rank, record) =>
                    {
                        arenaRank = rank;
                        arenaSeasonRecord = record;

                        if (season_ != null && season_.seasonKey != null)
                        {
                            // Takes the segment after the last colon as the season number; a key
                            // ending in ':7' gives 7. int.Parse throws if that segment is not
                            // numeric.
                            arenaSeasonNumber = int.Parse(season_.seasonKey.Split(':').Last());
                        }

                        // The arena button gets its season, schedule and reward flag before
                        // InitializeWait lets the rest of InitUnlock run.
                        new ArenaButton.InitializeArenaButton
                        {
                            Season = season_,
                            Schedule = schedule_,
                            IsSeasonReward = isAvailable
                        }.Dispatch();

                        new InitializeWait().Dispatch();
                    });
                }
            });

            // The unlock queries and the BattleContentsSelect message below run only after the
            // arena data above is stored.
            yield return WaitFor.Message<InitializeWait>();

            bool randomPVPUnlock = false;
            // Passes false as the second argument, where the click handlers pass true. If Query
            // returns false, the flag stays false and the selector keeps its previous status.
            var randomPVPQuery = new UnlockMessage.IsAvailableProgressQuery("Matching", false);
            if (randomPVPQuery.Query())
            {
                randomPVPUnlock = randomPVPQuery.IsAvailable;

                if (randomPVPUnlockSelector != null)
                {
                    randomPVPUnlockSelector.Set(randomPVPQuery.IsAvailable
                        ? "Unlock"
                        : "LowLevel");
                }
            }

            bool challengeUnlock = false;
            // The challenge banner's unlock is keyed by the Operation state, which is also the
            // state OnChallengeButton switches to.
            var challengeQuery = new UnlockMessage.IsAvailableProgressQuery(MVStateModule.State.Operation, false);
            if (challengeQuery.Query())
            {
                challengeUnlock = challengeQuery.IsAvailable;

                if (challengeUnlockSelector != null)
                {
                    challengeUnlockSelector.Set(
                        challengeQuery.IsAvailable
                            ? "Unlock"
                            : "LowLevel");
                }
            }

            // Forwards both unlock results; a result is false whenever its query did not answer.
            new BattleContentsSelect.Initialize
            {
                ChallengeUnlock = challengeUnlock,
                RandomPVPUnlock = randomPVPUnlock
            }.Dispatch();
        }

        private void InitIndicator()
        {
            // A start button shows the new mark only when the indicator module reports its content
            // key; nothing here turns a mark off.
            if (indicatorModule.GetContentStatus(IndicatorData.SpecialMission))
            {
                // specialMissionButton is already a StatusSelector, so GetComponent fetches a
                // selector from the same object.
                specialMissionButton.GetComponent<StatusSelector>()
                    .Set(ReddotMsg.NEW_MARK_ON);
            }

            if (indicatorModule.GetContentStatus(IndicatorData.AIPractice))
            {
                aiStartButton.Set(ReddotMsg.NEW_MARK_ON);
            }

            if (indicatorModule.GetContentStatus(IndicatorData.Challenge))
            {
                challengeStartButton.Set(ReddotMsg.NEW_MARK_ON);
            }

            if (indicatorModule.GetContentStatus(IndicatorData.RandomPVP))
            {
                randomPVPStartButton.Set(ReddotMsg.NEW_MARK_ON);
            }

            if (indicatorModule.GetContentStatus(IndicatorData.AdvancedArena))
            {
                advancedArenaStartButton.Set(ReddotMsg.NEW_MARK_ON);
            }

            if (indicatorModule.GetContentStatus(IndicatorData.RankPVP))
            {
                rankPVPStartButton.Set(ReddotMsg.NEW_MARK_ON);
            }
        }

        [Handler]
        private void OnHandler(RefreshUnlock msg)
        {
            // Stops the current run before starting a fresh run of InitUnlock.
            unlockChore.Cancel();
            unlockChore.Execute();
        }

        [Handler]
        private void OnHandler(BattleMessage.GoSpecialMission msg)
        {
            SoundModule.PlayUISound(UISound.Click);

            // Only the first entry of the mission table is used, and First throws if the table is
            // empty.
            var stageData = SpecialMissionDataManager.MissionDataTable.First().Value;

            var stageState = stageData.ClearData.State;
            // A first stage still in ToClear goes through the chapter 1 intro, whose NextAction
            // then switches to the mission. Any other state switches straight to the mission with
            // no stage id.
            switch (stageState)
            {
                case ClientMV.Data.StageState.ToClear:
                    UnlockMessage.IsAvailableProgressQuery specialMissionQuery =
                        new UnlockMessage.IsAvailableProgressQuery("SpecialMission", true);
                    // Returns only when the query answered and the feature is locked; if the query
                    // does not answer, the player is let through.
                    if (specialMissionQuery.Query() && !specialMissionQuery.IsAvailable)
                        return;

                    if (indicatorModule.GetContentStatus(IndicatorData.SpecialMission))
                    {
                        new ReddotMessage.UpdateIndicatorMessage
                            {Type = IndicatorData.SpecialMission, IsIndicate = false}
                            .Dispatch();
                    }

                    new MVStateModule.SwitchToSpecialMissionIntro
                    {
                        SceneName = "SpecialMissionIntroChapter1",
                        NextAction = () => new MVStateModule.SwitchToSpecialMission().Dispatch(),
                        StageID = 0
                    }.Dispatch();
                    // This return also skips the EnterSpecialMission placement at the end, so that
                    // placement is sent only from the default branch.
                    return;
                default:
                    if (indicatorModule.GetContentStatus(IndicatorData.SpecialMission))
                    {
                        new ReddotMessage.UpdateIndicatorMessage
                            {Type = IndicatorData.SpecialMission, IsIndicate = false}
                            .Dispatch();
                    }

                    new MVStateModule.SwitchToSpecialMission {StageId = null}.Dispatch();
                    break;
            }

            new ToyModule.CreateTapjoyPlacement {placementID = "EnterSpecialMission"}.Dispatch();
        }

        [Handler]
        private void OnAIPracticeButton(BattleMessage.GoAIPractice msg)
        {
            SoundModule.PlayUISound(UISound.Click);
            StartAIPractice();
        }
        
        /// <summary>
        /// Public entry point, also reached through the GoAIPractice handler; the unlock check runs
        /// here, so every caller goes through it.
        /// </summary>
        public void StartAIPractice()
        {
            UnlockMessage.IsAvailableProgressQuery query =
                new UnlockMessage.IsAvailableProgressQuery("AIPractice", true);
            if (query.Query() && !query.IsAvailable)
                return;

            // The placement is sent when the deck popup opens, whether or not a deck is then
            // chosen.
            new ToyModule.CreateTapjoyPlacement {placementID = "EnterAISimulation"}.Dispatch();

            new ModalModule.OpenDeckSelectPopup
            {
                OnClickSelect = () =>
                {
                    if (indicatorModule
                        .GetContentStatus(IndicatorData.AIPractice))
                    {
                        new ReddotMessage.UpdateIndicatorMessage
                            {Type = IndicatorData.AIPractice, IsIndicate = false}
                            .Dispatch();
                    }
                    // The current deck is copied into ScriptedDeckInfo and recorded as the recent
                    // PVE deck before the duel is created with the fixed AI practice id.
                    deckModule.ScriptedDeckInfo = deckModule.CurrentDeckInfo;
                    RecentDeckHandler.SaveCurrentDuel(deckModule.ScriptedDeckInfo, EvtaRel.Duel.DuelType.PVE);

                    DuelFactory.CreateDuel(JoinBattleLineModule.TUTORIAL_AI_PRACTICE_ID);
                }
            }.Dispatch();
        }

        [Handler]
        private void OnChallengeButton(BattleMessage.GoChallenge msg)
        {
            SoundModule.PlayUISound(UISound.Click);

            if (indicatorModule.GetContentStatus(IndicatorData.Challenge))
            {
                new ReddotMessage.UpdateIndicatorMessage
                    {Type = IndicatorData.Challenge, IsIndicate = false}
                    .Dispatch();
            }

            new MVStateModule.SwitchToState(MVStateModule.State.Operation).Dispatch();
            new ToyModule.CreateTapjoyPlacement {placementID = "EnterChallenge"}.Dispatch();
        }

        [Handler]
        private void OnRandomPVPButton(BattleMessage.GoRandomPVP msg)
        {
            SoundModule.PlayUISound(UISound.Click);

            var query = new UnlockMessage.IsAvailableProgressQuery("Matching", true);
            // Same early return as the other unlock checks: it happens only when the query answers
            // and Matching is locked.
            if (query.Query() && !query.IsAvailable)
                return;

            new ModalModule.OpenDeckSelectPopup
            {
                OnClickSelect = () =>
                {
                    if (indicatorModule
                        .GetContentStatus(IndicatorData.RandomPVP))
                    {
                        new ReddotMessage.UpdateIndicatorMessage
                            {Type = IndicatorData.RandomPVP, IsIndicate = false}
                            .Dispatch();
                    }

                    deckModule.ScriptedDeckInfo = deckModule.CurrentDeckInfo;
                    // The deck is saved as the recent RandomPVP deck before the switch to
                    // matching, so both use the same ScriptedDeckInfo.
                    RecentDeckHandler.SaveCurrentDuel(deckModule.ScriptedDeckInfo, EvtaRel.Duel.DuelType.RandomPVP);
                    new MVStateModule.SwitchToMatching(EvtaRel.Duel.DuelType.RandomPVP).Dispatch();
                }
            }.Dispatch();

            // Dispatched right after the popup, whether or not a deck is picked.
            new ToyModule.CreateTapjoyPlacement { placementID = "EnterQuickBattle" }.Dispatch();
        }

        [Handler]
        private void OnArenaButton(BattleMessage.GoArena msg)
        {
            SoundModule.PlayUISound(UISound.Click);

            // ShowMessage is set on the playability query; the red dot clear, state switch and
            // placement happen only when Query returns true.
            var query = new ChallengeModule.Playable { ShowMessage = true };
            if (query.Query())
            {
                if (indicatorModule
                    .GetContentStatus(IndicatorData.AdvancedArena))
                {
                    new ReddotMessage.UpdateIndicatorMessage
                        {Type = IndicatorData.AdvancedArena, IsIndicate = false}
                        .Dispatch();
                }

                new MVStateModule.SwitchToState(MVStateModule.State.ArenaPreparation).Dispatch();
                new ToyModule.CreateTapjoyPlacement {placementID = "EnterArena"}.Dispatch();
            }
        }

        [Handler]
        private void OnRankPVPButton(BattleMessage.GoRankPVP msg)
        {
            SoundModule.PlayUISound(UISound.Click);

            // No unlock query runs before switching to RankStandby.
            if (indicatorModule.GetContentStatus(IndicatorData.RankPVP))
            {
                new ReddotMessage.UpdateIndicatorMessage
                    {Type = IndicatorData.RankPVP, IsIndicate = false}
                    .Dispatch();
            }

            new MVStateModule.SwitchToState(MVStateModule.State.RankStandby).Dispatch();
        }

        [Handler]
        private void OnHandler(BattleMessage.ReceiveArenaReward msg)
        {
            // The popup is built inside the ReceiveReward callback from data stored by InitUnlock.
            // It needs arenaSeasonRecord to be set, and takes the tier icon and reset score from
            // the repository entry for the record's tier.
            arenaModule.ReceiveReward(() =>
            {
                var data = AdvancedArenaDataRepository.GetTierData(arenaSeasonRecord.tier);

                new ModalModule.OpenChallengeRewardsPopup
                {
                    PopupData = new ChallengeRewardsPopup.PopupData()
                    {
                        UserName = serverDataModule.UserName,
                        Leader = deckModule.CurrentDeckInfo.LeaderCard,
                        Tier = data.Icon,
                        Season = arenaSeasonNumber,
                        Rank = arenaRank ?? 0,
                        Score = arenaSeasonRecord.tierScore,
                        Win = arenaSeasonRecord.win,
                        Lose = arenaSeasonRecord.lose,
                        Concede = arenaSeasonRecord.concede,
                        ResetScore = data.ResetScore
                    }
                }.Dispatch();
            });
        }
    }
}
