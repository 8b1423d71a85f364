/*
 * Builds the Laboratory screen. On registration it pushes a UI history entry and runs a chore that
 * asks the lab arena module, then the elimination module, for their season status and season-end
 * reward. Each answer becomes a LaboratoryContentsData keyed by duel type. Once both are
 * collected, the dictionary is dispatched to LaboratoryUI, and on a scene switch the transition
 * wait is released. Each entry's display state comes from the feature matrix, and its buttons lead
 * either to the deck editor or to a reward claim, which reloads the contents and opens a rewards
 * popup.
 */
using ClientMV.UI;
using ClientMV.UI.Modal;
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SceneTransition = ClientMV.Presentation.SceneTransition;

namespace ClientMV
{
    public class LaboratorySceneModule : Module
    {
        /// <summary>
        /// Supplies lab arena season status to the contents chore and performs the claim in
        /// ReceiveLabArenaReward.
        /// </summary>
        [Injection]
        readonly LabArenaModule labArenaModule;

        /// <summary>
        /// Supplies elimination season status to the contents chore and performs the claim in
        /// ReceiveEliminationReward.
        /// </summary>
        [Injection]
        readonly EliminationModule eliminationModule;

        public LaboratorySceneModule()
        {
        }

        public override void OnRegistered()
        {
            base.OnRegistered();
            // Pushed before the contents load so the history header names this screen; the back
            // button stays visible.
            new UIHistoryModule.PushHistory()
            {
                Name = "Laboratory",
                NameKey = "Text/UIHistory/UIHistoryData/Name/Laboratory",
				IsHideBackButton = false
            }.Dispatch();

            // Passing true marks this first load as part of a scene switch, so the chore ends by
            // releasing the transition wait.
            InitContents(true);
        }

        /// <summary>
        /// Shows the entry agreement popup. Cancelling it switches back to the main menu; no other
        /// outcome is handled here.
        /// </summary>
        public void ShowCautionPopup()
        {
            new ModalModule.OpenCautionEntryPopup()
            {
				Description = Data.DB.LocalizationDataRepository.TranslateText("Text/LaboratoryScene/Root/Canvas/NotchSupport/CautionEntryPopup/Contents/Agreement"),
				OnCancel = () =>
                {
                    new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
                }
			}.Dispatch();
        }

        public void InitContents(bool isSceneSwitching = false)
        {
            // Runs the loading steps as a chore so they can wait on messages. The reward callbacks
            // call this with the default false, which refreshes the screen without touching the
            // scene transition.
            Melvezo.Chore.Execute(InitContentsChore, isSceneSwitching);
        }
        private LaboratoryContentsData CreateLabArenaUIContents(LabArenaModule.CurrentSeasonStatus seasonStatus, LabArenaModule.SeasonEndReward seasonEndReward)
        {
            // A reward counts only when its rank is above zero. Whether it can be claimed is a
            // separate flag taken from Available, so a ranked reward can be shown while claiming
            // is off.
            bool hasReward = (seasonEndReward != null && seasonEndReward.Rank > 0);
            LaboratoryContentsData data = new LaboratoryContentsData()
            {
                DuelType = DuelType.LabArena,
                StartTime = seasonStatus.StartTime,
                EndTime = seasonStatus.EndTime,
                IsReward = seasonEndReward != null && seasonEndReward.Rank > 0,
                IsReceiveReward = seasonEndReward != null && seasonEndReward.Available,
                ContentsState = GetContentsStateFromFeatureMatrix("LabArena", hasReward),
                OnClickStart = StartLabArena,
                OnClickReceiveReward = () => ReceiveLabArenaReward(seasonEndReward),
            };

            return data;
        }

        /// <summary>
        /// Same shape as the lab arena builder, using the Elimination duel type, its feature name
        /// and its own claim handler.
        /// </summary>
        private LaboratoryContentsData CreateEliminationUIContents(EliminationModule.CurrentSeasonStatus seasonStatus, EliminationModule.SeasonEndReward seasonEndReward)
        {
            bool hasReward = (seasonEndReward != null && seasonEndReward.Rank > 0);
            LaboratoryContentsData data = new LaboratoryContentsData()
            {
                DuelType = DuelType.Elimination,
                StartTime = seasonStatus.StartTime,
                EndTime = seasonStatus.EndTime,
                IsReward = seasonEndReward != null && seasonEndReward.Rank > 0,
                IsReceiveReward = seasonEndReward != null && seasonEndReward.Available,
                ContentsState = GetContentsStateFromFeatureMatrix("Elimination", hasReward),
                OnClickStart = StartElimination,
                OnClickReceiveReward = () => ReceiveEliminationReward(seasonEndReward)
            };

            return data;
        }

        /// <summary>
        /// Maps a feature flag to a display state, then applies the Laboratory-wide gate. When
        /// LaboratoryEnterable is anything but Enable, a visible entry, or a hidden one with a
        /// ranked reward, is shown as Disabled. Example: Hide plus hasReward while the lab is
        /// closed gives Disabled, so the reward stays visible; with the lab open, the same input
        /// stays Hide.
        /// </summary>
        private LaboratoryContentsState GetContentsStateFromFeatureMatrix(string featureName, bool hasReward)
        {
            // Any option not matched below leaves the entry hidden.
            LaboratoryContentsState state = LaboratoryContentsState.Hide;
            switch (FeatureMatrix.Get(featureName))
            {
                case FeatureOption.Enable:
                    state = LaboratoryContentsState.Enabled;
                    break;
                case FeatureOption.Disable:
                    state = LaboratoryContentsState.Disabled;
                    break;
                case FeatureOption.Hide:
                    state = LaboratoryContentsState.Hide;
                    break;
            }
            if (FeatureMatrix.Get("LaboratoryEnterable") != FeatureOption.Enable)
            {
                if (state != LaboratoryContentsState.Hide || hasReward)
                {
                    state = LaboratoryContentsState.Disabled;
                }
            }

            return state;
        }

        IEnumerator InitContentsChore(bool isSceneSwitching)
        {
            // Filled by the two callbacks in turn. Each duel type is added once per run, since Add
            // throws on a repeated key.
            Dictionary<DuelType, LaboratoryContentsData> contentsDataDic = new Dictionary<DuelType, LaboratoryContentsData>();

            // The callback dispatches InitContentsStateDone, and the chore waits for that message
            // before asking the next module, so the two requests run one after another.
            labArenaModule.InitLabArenaState((seasonStatus, seasonEndReward) =>
            {
                LaboratoryContentsData data = CreateLabArenaUIContents(seasonStatus, seasonEndReward);
                contentsDataDic.Add(data.DuelType, data);

                new InitContentsStateDone().Dispatch();
            });
            yield return WaitFor.Message<InitContentsStateDone>();

            eliminationModule.InitEliminationState((seasonStatus, seasonEndReward) =>
            {
                LaboratoryContentsData data = CreateEliminationUIContents(seasonStatus, seasonEndReward);
                contentsDataDic.Add(data.DuelType, data);

                new InitContentsStateDone().Dispatch();
            });
            yield return WaitFor.Message<InitContentsStateDone>();

            // Sent only after both entries are in, so the UI receives the full set at once.
            new LaboratoryUI.Initialize()
            {
                ContentsDataDic = contentsDataDic
            }.Dispatch();

            // Only the load started from OnRegistered holds the scene transition; later refreshes
            // skip this.
            if (isSceneSwitching)
            {
                new SceneTransition.ManualWaitFinish().Dispatch();
            }
        }

        /// <summary>
        /// Opens the deck editor with the lab arena deck type.
        /// </summary>
        void StartLabArena()
        {
            new MVStateModule.SwitchToContentsDeckEditor()
            {
                DeckType = ClientMV.DeckEditor.DeckType.Laboratory_Arena
            }.Dispatch();
        }

        /// <summary>
        /// Claims the reward through the lab arena module. Once the module answers, the contents
        /// are reloaded so the claim state updates. A popup is then filled from the reward, the
        /// user name, the leader of the lab arena deck and the tier row looked up by the reward's
        /// tier.
        /// </summary>
        private void ReceiveLabArenaReward(LabArenaModule.SeasonEndReward seasonEndReward)
        {
            labArenaModule.ReceiveReward(() =>
            {
                InitContents();
                var serverDataModule = Melvezo.GameSystem.FindModule<SELRINOR.Network.ServerDataModule>();
                var deckModule = Melvezo.GameSystem.FindModule<DeckModule>();

                new ModalModule.OpenLabArenaRewardsPopup()
                {
                    PopupData = new RankingArenaRewardsPopup.PopupData()
                    {
                        DuelType = DuelType.LabArena,
                        Season = seasonEndReward.SeasonNumber,
                        UserName = serverDataModule.UserName,
                        Leader = deckModule.GetDeckInfo(DeckEditor.DeckType.Laboratory_Arena).LeaderCard,
                        TierData = Data.DB.PVPMainRuleLaboratoryDataRepository.Find(seasonEndReward.Tier),
                        Rank = seasonEndReward.Rank,
                        Score = seasonEndReward.Score,
                    }
                }.Dispatch();
            });
        }

        /// <summary>
        /// Works like the lab arena claim, except that the leader comes from the current deck and
        /// the tier data supplies the icon and the reset score shown in the popup.
        /// </summary>
        private void ReceiveEliminationReward(EliminationModule.SeasonEndReward seasonEndReward)
        {
            eliminationModule.ReceiveReward(() =>
            {
                InitContents();
                var serverDataModule = Melvezo.GameSystem.FindModule<SELRINOR.Network.ServerDataModule>();
                var deckModule = Melvezo.GameSystem.FindModule<DeckModule>();
                var tierData = Data.DB.EliminationTierDataRepository.GetTierData(seasonEndReward.Tier);

                new ModalModule.OpenEliminationRewardsPopup()
                {
                    PopupData = new ChallengeRewardsPopup.PopupData()
                    {
                        Title = Data.DB.LocalizationDataRepository.TranslateText("Text/UIHistory/UIHistoryData/Name/Elimination"),
                        UserName = serverDataModule.UserName,
                        Leader = deckModule.CurrentDeckInfo.LeaderCard,
                        Tier = tierData.Icon,
                        Season = seasonEndReward.SeasonNumber,
                        Rank = seasonEndReward.Rank,
                        Score = seasonEndReward.Score,
                        Win = seasonEndReward.Win,
                        Lose = seasonEndReward.Lose,
                        Concede = seasonEndReward.Concede,
                        ResetScore = tierData.ResetScore
                    }
                }.Dispatch();
            });
        }

        /// <summary>
        /// Opens the deck editor with the Elimination deck type.
        /// </summary>
        private void StartElimination()
        {
            new MVStateModule.SwitchToContentsDeckEditor()
            {
                DeckType = ClientMV.DeckEditor.DeckType.Elimination
            }.Dispatch();
        }
    }
}
