/*
 * Runs the screen shown after a duel ends. It wires the screen's buttons to dispatch messages,
 * then waits for an initialize message. That message takes one of three paths: challenge results,
 * infinity-mode results, or a general path for PVP, campaign and the other stage modes. Each path
 * sets the background, title, visible buttons and leader card view. InitializeResult stores a win
 * flag and a "PVP"/"PVE" tag, which the transition-completed handler reads later to start victory
 * particles, so initialization must come first. The buttons stay non-interactive after setup until
 * the play-reward exit message turns them back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ClientMV.Cutscene;
using ClientMV.Data;
using ClientMV.DuelScene;
using static ClientMV.Presentation.SceneTransition;
using ClientMV.Protocol;
using ClientMV.ReddotIndicator;
using ClientMV.Sound;
using ClientMV.UI.DuelResult;
using ClientMV.UI.Modal;
using ClientMV.UI.StateSelector;
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV.UI.DuelResult
{
    using static ClientMV.Data.DB;
    public class DuelResultUI : MVUIPartBehaviour
    {
        [SceneObject("./TitleText")]
        private Text titleText;

        /// <summary>
        /// Holds the Data list that InitializeBackground searches by battlefield name. Its first
        /// entry is the fallback when no stage data is given.
        /// </summary>
        [SceneObject("./BFBackground")]
        private BattlefieldBackground battlefieldBackground;

        [SceneObject("./BackgroundImage")]
        private Image background;

        /// <summary>
        /// Switched to one of the states "PVP_Win", "PVP_Lose", "PVE_Win" or "PVE_Lose" by
        /// InitializeResult.
        /// </summary>
        [SceneObject("./Result")]
        private StatusSelector resultSelector;

        [SceneObject("./Result/CARD_Detail")]
        private CardView cardView;

        /// <summary>
        /// Grayscale is turned on for the leader portrait when the duel was lost.
        /// </summary>
        [SceneObject("./Result/CARD_Detail/Character")]
        private UIEffect uiEffect;

        /// <summary>
        /// Shown exactly when the initialize message reports no reward.
        /// </summary>
        [SceneObject("./NoRewards")]
        private GameObject noRewards;

        [SceneObject("./Rewards_Challenge")]
        private ChallengeRewardsUI challengeRewardsUI;

        [SceneObject("./Rewards_Infinity")]
        private InfinityRewardUI infinityRewardUI;

        [SceneObject("./PVPInfoUI")]
        private PVPInfoUI pvpInfoUI;

        [SceneObject("./UsedDeckListUI")]
        private UsedDeckListUI usedDeckListUI;

        [SceneObject("./SubQuestUI")]
        private SubQuestUI subQuestUI;

        /// <summary>
        /// Disabled and re-enabled after button visibility changes, so the row is laid out again.
        /// </summary>
        [SceneObject("./Window/Buttons")]
        private HorizontalLayoutGroup buttonGroup;

        [SceneObject("HistoryButton")]
        private Button historyButton;

        [SceneObject("./GoToMenuButton")]
        private Button goToMenuButton;

        [SceneObject("./NextMissionButton")]
        private Button nextStageButton;

        [SceneObject("./SearchOpponentButton")]
        private Button nextDuelButton;

        [SceneObject("./RestartMissionButton")]
        private Button restartButton;

        /// <summary>
        /// The same object is also looked up as a state selector on the next field. The button
        /// handles clicks, and the selector switches its new-mark on or off.
        /// </summary>
        [SceneObject("Button_AdditionalReward")]
        private Button additionalRewardButton;

        [SceneObject("Button_AdditionalReward")]
        private StateSelector_V3 additionalRewardButtonSelector;

        /// <summary>
        /// The front layer is shared by both victory effects, while the mid and back layers exist
        /// once for PVE and once for PVP.
        /// </summary>
        [SceneObject("./Fx_UIVictory_Front")]
        private ParticleSystem fx_UIVictory_Front;

        [SceneObject("./PVE_Win/Fx_UIVictory_Mid")]
        private ParticleSystem fx_UIVictory_Mid_pve;

        [SceneObject("./PVE_Win/Fx_UIVictory_Back")]
        private ParticleSystem fx_UIVictory_Back_pve;

        [SceneObject("./PVP_Win/Fx_UIVictory_Mid")]
        private ParticleSystem fx_UIVictory_Mid_pvp;

        [SceneObject("./PVP_Win/Fx_UIVictory_Back")]
        private ParticleSystem fx_UIVictory_Back_pvp;

        /// <summary>
        /// Set by InitializeDropRewards. Interactable can only enable the additional reward button
        /// when this is true.
        /// </summary>
        private bool isAdditionalReward;

        /// <summary>
        /// Written only by InitializeResult, and not on every branch there. The infinity floor
        /// title and the transition handler read it afterwards, so both depend on InitializeResult
        /// having run first.
        /// </summary>
        private bool isWin = false;

        /// <summary>
        /// Either "PVP" or "PVE" once InitializeResult has matched a win-capable branch; otherwise
        /// it stays null and no victory effect plays.
        /// </summary>
        private string duelType = null;

        /// <summary>
        /// Result values for challenge mode, handed as a whole to the challenge rewards panel.
        /// </summary>
        public class ChallengeResultData
        {
            public int Rank;
            public float RankRatio;
            public string Tier;
            public string TierIcon;
            public int TierIndex;
            public int PreTierIndex;

            public float Exp;
            public float ExpMax;
            public int Score;
            public int ScoreVariation;

            public int Win;
            public int TodaysWin;
            public int Lose;
            public int Concede;
            public float WinningRate;
        }

        /// <summary>
        /// Infinity-mode results. Wave selects the stage whose number is shown. CurrentWave and
        /// CurruntTurn fill the title, and the rank, turn, record flags and reward list go to the
        /// infinity reward panel.
        /// </summary>
        public class InfinityResultData
        {
            public int CurrentWave;
            public int CurruntTurn;
            public int Rank;
            public int Wave;
            public int Turn;
            public bool RankNewRecord;
            public bool TurnNewRecord;
            public bool WaveNewRecord;
            public List<ProductData> TotalRewardList;
        }

        /// <summary>
        /// Plain holder of public fields for elimination-mode result values.
        /// </summary>
        public class EliminationResultData
        {
            public int Rank;
            public float RankRatio;
            public string Tier;
            public string TierIcon;
            public int TierIndex;
            public int PreTierIndex;

            public float Exp;
            public float ExpMax;
            public int Score;
            public int ScoreVariation;

            public int Win;
            public int TodaysWin;
            public int Lose;
            public int Concede;
            public float WinningRate;
        }

        /// <summary>
        /// Plain holder of public fields for advanced-arena result values.
        /// </summary>
        public class AdvancedArenaResultData
        {
            public int Rank;
            public string TierIcon;

            public float Exp;
            public float ExpMax;
            public int Score;
            public int ScoreVariation;

            public int TodaysWin;
        }

        /// <summary>
        /// Plain holder of public fields for blitz-challenge result values.
        /// </summary>
        public class BlitzChallengeResultData
        {
            public int Rank;
            public string TierIcon;
            public int TierIndex;
            public int PreTierIndex;

            public float Exp;
            public float ExpMax;
            public int Score;
            public int ScoreVariation;

            public int Win;
            public int TodaysWin;
            public int Lose;
            public float WinningRate;
        }

        public bool Interactable
        {
            // The getter reports only the menu button's state, as a proxy for the whole group.
            get => goToMenuButton.interactable;
            set
            {
                goToMenuButton.interactable = value;
                nextStageButton.interactable = value;
                nextDuelButton.interactable = value;
                restartButton.interactable = value;
                historyButton.interactable = value;
                pvpInfoUI.Interactable = value;
                usedDeckListUI.Interactable = value;
                // The extra reward button needs both the requested state and an actual drop
                // reward, so setting true leaves it disabled when there were no drops.
                additionalRewardButton.interactable = value && isAdditionalReward;
            }
        }

        /// <summary>
        /// Listeners are attached once here. The next-stage and next-duel buttons both dispatch
        /// GoToNextGame; InitializeButton decides which of the two is visible for the duel type.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            goToMenuButton.onClick.AddListener(() =>
            {
                new DuelResultMessage.GoToMenu().Dispatch();
                SoundModule.PlayUISound(UISound.Click);
            });

            nextStageButton.onClick.AddListener(() =>
            {
                new DuelResultMessage.GoToNextGame().Dispatch();
                SoundModule.PlayUISound(UISound.Click);
            });

            nextDuelButton.onClick.AddListener(() =>
            {
                new DuelResultMessage.GoToNextGame().Dispatch();
                SoundModule.PlayUISound(UISound.Click);
            });

            restartButton.onClick.AddListener(() =>
            {
                new DuelResultMessage.RetryStage().Dispatch();
                SoundModule.PlayUISound(UISound.Click);
            });

            // Hides every victory particle layer, so nothing shows before a win is confirmed after
            // the scene transition.
            ResetUIVictoryEffect();
        }

        [Handler]
        private void OnHandle(PlayRewardModule.ExitPlayReward msg)
        {
            // Reverses the Interactable = false that InitializeButton sets at the end of
            // initialization.
            Interactable = true;
        }

        /// <summary>
        /// Chooses a branch by which result payload is present. Challenge data is checked before
        /// infinity data, and everything else falls through to the general path.
        /// </summary>
        [Handler]
        private void Initialize(DuelResultMessage.InitializeResultUI msg)
        {
            #region HistoryButton
            // The history button needs PVP data and a feature setting other than Hide. Its click
            // re-dispatches the PVPData message itself.
            if (msg.PVPData == null || FeatureMatrix.Get("History") == FeatureOption.Hide)
                historyButton.SetActive(false);
            else
            {
                historyButton.onClick.AddListener(() =>
                {
                    msg.PVPData.Dispatch();
                    SoundModule.PlayUISound(UISound.Click);
                });
            }
            #endregion

            #region Initialize Text
            noRewards.SetActive(!msg.IsReward);
            // Runs before InitializeButton so that isAdditionalReward is settled before
            // Interactable is first set.
            InitializeDropRewards(msg.DropRewards);
            if (msg.ChallengeResultData != null)
            {
                challengeRewardsUI.Init(msg.ChallengeResultData);
                InitializeBackground(msg.StageDataBase);
                InitializeTitle(msg.DuelType, msg.StageDataBase);
                InitializeButton(msg.IsWin, msg.DuelType, msg.StageDataBase, false);
                // Challenge results show the leader of the player's current deck from DeckModule,
                // not the portrait named in the message.
                InitializeResult(msg.IsWin, msg.DuelType, GameSystem.FindModule<DeckModule>().CurrentDeckInfo.LeaderCard, msg.StageDataBase);

                subQuestUI.SetActive(false);
                usedDeckListUI.SetActive(false);
            }
            else if (msg.InfinityResultData != null)
            {
                // If no stage exists for the wave, the reward panel is given 0 as the stage
                // number.
                InfinityStageData stage = InfinityModeDataRepository.GetStageData(msg.InfinityResultData.Wave);
                infinityRewardUI.Initialize(msg.StageDataBase.ID, msg.InfinityResultData.Rank, stage == null ? 0 : stage.Number, msg.InfinityResultData.Turn,
                    msg.InfinityResultData.RankNewRecord, msg.InfinityResultData.WaveNewRecord, msg.InfinityResultData.TurnNewRecord, msg.InfinityResultData.TotalRewardList);

                InitializeBackground(msg.StageDataBase);
                InitializeButton(msg.IsWin, msg.DuelType, msg.StageDataBase, false);
                InitializeResult(msg.IsWin, msg.DuelType, msg.CharacterPortraitName, msg.StageDataBase);
                // The infinity branch sets its title here and does not call InitializeTitle.
                string translateKey = "Text/InfinityMode/PlayerTopFloor";
                int floor = msg.InfinityResultData.CurrentWave;
                // isWin here is the field just written by InitializeResult. A loss above floor 1
                // shows the last cleared floor: a loss at CurrentWave 5 shows 4, a win at 5 shows
                // 5, and a loss at 1 stays 1.
                if (floor > 1 && !isWin)
                {
                    floor--;
                }
                TextTranslatorEx.SetTextTranslator(titleText, translateKey, floor, msg.InfinityResultData.CurruntTurn); //타이틀 텍스트
                subQuestUI.SetActive(false);
                usedDeckListUI.SetActive(false);
            }
            else
            {
                // Always false on this path, so the menu button stays visible.
                bool isDisableGoToMenuButton = false;

                InitializeBackground(msg.StageDataBase);
                InitializeTitle(msg.DuelType, msg.StageDataBase);
                InitializeButton(msg.IsWin, msg.DuelType, msg.StageDataBase, isDisableGoToMenuButton);
                // The as-cast yields null for any parameter that is not a PVP one, which sends the
                // code to the portrait branch below.
                PVPDuelSceneParameter parameter = msg.DuelScenePrarm as PVPDuelSceneParameter;

                if (msg.PVPData != null && parameter != null)
                {
                    // Maps winner and loser onto me and opponent. For example, IsWin true with
                    // Winner "A" makes myName "A". If room.playerA.userName is "A", then me is
                    // playerA and the opponent is playerB; any name that fails to match playerA
                    // resolves to playerB.
                    string myName = msg.IsWin ? msg.PVPData.Winner : msg.PVPData.Loser;
                    string counterName = msg.IsWin ? msg.PVPData.Loser : msg.PVPData.Winner;

                    PVPRoomInfo room = parameter.RoomInfo;
                    PVPUserInfo counter = counterName == room.playerA.userName ? room.playerA : room.playerB;
                    PVPUserInfo me = myName == room.playerA.userName ? room.playerA : room.playerB;
                    pvpInfoUI.Initialize(msg.PVPData.ElapsedTime, myName, counterName, counter.deckInfo);
                    // In PVP the portrait is the leader card of the player's own deck as recorded
                    // in the room, not the message's portrait name.
                    InitializeResult(msg.IsWin, msg.DuelType, me.deckInfo.LeaderCard, msg.StageDataBase);
                }
                else
                {
                    InitializeResult(msg.IsWin, msg.DuelType, msg.CharacterPortraitName, msg.StageDataBase);
                }

                // The used-deck list appears only for these three story-style modes, and only on a
                // loss. It shows the server user name and the current deck.
                bool usedDeckFlag = (msg.DuelType == DuelType.SpecialMission
                    || msg.DuelType == DuelType.Trial
                    || msg.DuelType == DuelType.OriginalStory);
                if (usedDeckFlag)
                {
                    if (!msg.IsWin)
                    {
                        var playerName = GameSystem.FindModule<ServerDataModule>().UserName;
                        var deckInfo = GameSystem.FindModule<DeckModule>().CurrentDeckInfo;
                        usedDeckListUI.Initialize(playerName, deckInfo);
                    }
                }

                if (msg.DuelType == DuelType.SpecialMission)
                {
                    subQuestUI.Initialize(msg.StageDataBase.ID, msg.IsWin);
                }

                // A non-campaign parameter casts to null, which InitializeSpeechBubble treats as
                // allowed to show the bubble.
                InitializeSpeechBubble(msg.IsWin, msg.DuelScenePrarm as CampaignDuelSceneParameter, msg.StageDataBase);
            }
            #endregion
        }

        [Handler]
        private void Handler(CompletedTransition msg)
        {
            // Plays the matching victory effect only if InitializeResult recorded a win. A null or
            // unknown tag plays nothing.
            Debug.Log($@"### SceneTransition.CompletedTransition msg)");

            if (isWin)
            {
                if (this.duelType == "PVP")
                {
                    ShowPvpUIVictoryEffect();
                }
                else if (this.duelType == "PVE")
                {
                    ShowPveUIVictoryEffect();
                }
            }
        }

        /// <summary>
        /// The list is read through Count with no null check, so callers must pass a list, possibly
        /// empty. A non-empty list turns on the new-mark and wires a click that clears the mark and
        /// opens the total-reward popup with StageId 0.
        /// </summary>
        private void InitializeDropRewards(List<ProductData> dropRewardsProductList)
        {
            if (dropRewardsProductList.Count < 1)
            {
                isAdditionalReward = false;
            }
            else
            {
                isAdditionalReward = true;
                additionalRewardButtonSelector.Set(ReddotIndicatorModule.NEW_MARK_ON);
                additionalRewardButton.onClick.AddListener(() =>
                {
                    additionalRewardButtonSelector.Set(ReddotIndicatorModule.NEW_MARK_OFF);

                    SoundModule.PlayUISound(UISound.Click, additionalRewardButton.gameObject);

                    var message = new ModalModule.OpenInfinityTotalRewardPopup
                    {
                        RewardList = dropRewardsProductList,
                        StageId = 0,
                    };
                    message.Dispatch();
                });
            }
        }

        /// <summary>
        /// Matches the stage's battlefield image name against the background data. With no match,
        /// the sprite is left as it was. With no stage at all, entry 0 is used, which requires the
        /// data list to be non-empty.
        /// </summary>
        private void InitializeBackground(StageDataBase stageDataBase)
        {
            if (stageDataBase != null)
            {
                var tData = battlefieldBackground.Data.Find(tData => tData.name == stageDataBase.BattlefieldImage);

                if (tData != null)
                {
                    background.sprite = BundleResources.Load<Sprite>(tData.backgroundPath);
                }
            }
            else
            {
                background.sprite = BundleResources.Load<Sprite>(battlefieldBackground.Data[0].backgroundPath);
            }
        }

        /// <summary>
        /// The PVP-style types share a generic title. BlitzPVE, Elimination and any other unlisted
        /// type reach the default, which uses the same key.
        /// </summary>
        private void InitializeTitle(DuelType duelType, StageDataBase stageDataBase)
        {
            switch (duelType)
            {
                case DuelType.RandomPVP:
                case DuelType.FriendPVP:
                case DuelType.RankingPVP:
                case DuelType.PVE:
                case DuelType.ServerPVE:
                case DuelType.Challenge:
                case DuelType.RankingPVE:
                case DuelType.BlitzServerPVE:
                case DuelType.BlitzPVP:
                case DuelType.LabArena:
                    TextTranslatorEx.SetTextTranslator(titleText, "Text/DuelResult/DuelResultPage/TitleText/PVP");
                    break;

                case DuelType.SpecialMission:
                    // The difficulty text is filled only for Hard and is empty otherwise. The
                    // stage title is chapter and order joined by a dash, so chapter 3, order 2
                    // gives "3-2".
                    var stageDifficulty = SpecialMissionDataManager.GetStageDifficultyByID(stageDataBase.ID);
                    var difficultyString = stageDifficulty == StageDifficulty.Hard
                                         ? LocalizationDataRepository.TranslateText($"Text/Difficulty/{stageDifficulty.ToString()}") : string.Empty;
                    var stageTitle = $"{SpecialMissionDataManager.GetChapterNumberByID(stageDataBase.ID)}-{SpecialMissionDataManager.GetStageOrderByID(stageDataBase.ID)}";
                    TextTranslatorEx.SetTextTranslator(titleText, "Text/DuelResult/DuelResultWinPage/TitleText/SpecialMission", stageTitle, difficultyString);
                    break;

                case DuelType.CampaignStage:
                    var stringBuilder = new StringBuilder();
                    // The campaign title is chapter number, a dash, then the stage number, for
                    // example "2-7".
                    stringBuilder.Append(CampaignStageDataManager.GetChapterNumByStageID(stageDataBase.ID));
                    stringBuilder.Append("-");
                    stringBuilder.Append(stageDataBase.Number);

                    TextTranslatorEx.SetTextTranslator(titleText, "Text/DuelResult/DuelResultWinPage/TitleText/CampaignStage", stringBuilder.ToString());
                    break;

                case DuelType.OriginalStory:
                    // A direct cast, so an OriginalStory duel whose stage data is not
                    // EventModeStageData throws InvalidCastException.
                    var eventModeStageData = (EventModeStageData)stageDataBase;
                    TextTranslatorEx.SetTextTranslator(titleText, eventModeStageData.TitleKey);
                    break;

                case DuelType.Trial:
                    TextTranslatorEx.SetTextTranslator(titleText, "Text/DuelResult/DuelResultWinPage/TitleText/Operation", stageDataBase.Number);
                    break;
                default:
                    TextTranslatorEx.SetTextTranslator(titleText, "Text/DuelResult/DuelResultPage/TitleText/PVP");
                    break;
            }
        }

        /// <summary>
        /// Sets the portrait and grayscale first, then the result state. Duel types missing from
        /// the switch leave the selector and the stored win flag and tag unchanged.
        /// </summary>
        private void InitializeResult(bool isWin, DuelType duelType, string myLeader, StageDataBase stageData)
        {
            cardView.Set(CardDataRepository.GetCardData(myLeader));
            InitializeCardView(cardView.gameObject);

            uiEffect.UseGrayscale = isWin == false;
            switch (duelType)
            {
                case DuelType.RandomPVP:
                case DuelType.FriendPVP:
                case DuelType.RankingPVP:
                case DuelType.PVE:
                case DuelType.ServerPVE:
                case DuelType.Challenge:
                case DuelType.RankingPVE:
                case DuelType.BlitzPVE:
                case DuelType.BlitzServerPVE:
                case DuelType.BlitzPVP:
                case DuelType.LabArena:
                    var stateString = isWin ? "PVP_Win" : "PVP_Lose";
                    resultSelector.Set(stateString);

                    // PVP types store the flag even on a loss, and the tag "PVP" is set either
                    // way.
                    this.isWin = isWin;
                    this.duelType = "PVP";
                    break;
                case DuelType.SpecialMission:
                case DuelType.CampaignStage:
                case DuelType.OriginalStory:
                case DuelType.Trial:
                case DuelType.Elimination:
                    // Story-style types store the flag and "PVE" tag only on a win, so a loss
                    // leaves the fields at their previous values.
                    if (isWin)
                    {
                        var stateStringWin = "PVE_Win";
                        resultSelector.Set(stateStringWin);

                        this.isWin = isWin;
                        this.duelType = "PVE";
                    }
                    else
                    {
                        var stateStringLose = "PVE_Lose";
                        resultSelector.Set(stateStringLose);
                    }
                    break;
                case DuelType.Infinity:
                    var firstStageIDList = InfinityModeDataRepository.GetFirstStageIDs();
                    // Only a loss on one of the first infinity stages shows the lose state. A loss
                    // on any later stage still shows "PVE_Win" without grayscale, but stores isWin
                    // false, so no victory particles play for it.
                    if (firstStageIDList.Contains(stageData.ID) && !isWin)
                    {
                        var stateStringLose = "PVE_Lose";
                        resultSelector.Set(stateStringLose);
                        uiEffect.UseGrayscale = isWin == false;
                    }
                    else
                    {
                        var stateStringWin = "PVE_Win";
                        resultSelector.Set(stateStringWin);
                        uiEffect.UseGrayscale = false;

                        this.isWin = isWin;
                        this.duelType = "PVE";
                    }
                    break;
            }
        }

        /// <summary>
        /// Shows the menu button unless told to hide it, then chooses next-stage, next-duel and
        /// restart visibility by duel type.
        /// </summary>
        private void InitializeButton(bool isWin, DuelType duelType, StageDataBase stageDataBase, bool isDisableGoToMenuButton)
        {
            goToMenuButton.SetActive(!isDisableGoToMenuButton);

            switch (duelType)
            {
                case DuelType.FriendPVP:
                    nextStageButton.SetActive(false);
                    nextDuelButton.SetActive(false);
                    restartButton.SetActive(false);
                    break;
                case DuelType.RandomPVP:
                case DuelType.RankingPVP:
                case DuelType.PVE:
                case DuelType.ServerPVE:
                case DuelType.RankingPVE:
                case DuelType.BlitzServerPVE:
                case DuelType.BlitzPVP:
                case DuelType.LabArena:
                    nextStageButton.SetActive(false);
                    nextDuelButton.SetActive(true);
                    restartButton.SetActive(false);
                    break;
                case DuelType.SpecialMission:
                case DuelType.CampaignStage:
                case DuelType.OriginalStory:
                case DuelType.Trial:
                    // For story-style modes, next stage appears only on a win that is not the last
                    // stage, and restart only on a loss. A campaign win on the last stage
                    // therefore leaves only the menu button.
                    bool isLastStage = IsLastStageID(duelType, stageDataBase.ID);

                    nextStageButton.SetActive(isWin && !isLastStage); //다음 스테이지 버튼
                    nextDuelButton.SetActive(false);
                    restartButton.SetActive(!isWin);

                    if (isLastStage && duelType == DuelType.Trial)
                    {
                        // 운영 모드의 마지막 스테이지인 경우, 레드닷을 제거한다.
                        var message = new ReddotMessage.UpdateIndicatorMessage();
                        message.Type = IndicatorData.Challenge;
                        message.IsIndicate = false;
                        message.Dispatch();
                    }
                    break;
                case DuelType.Infinity:
                    nextDuelButton.SetActive(false);
                    nextStageButton.SetActive(false);
                    restartButton.SetActive(false);
                    break;
                case DuelType.Challenge:
                    nextStageButton.SetActive(false);
                    restartButton.SetActive(false);
                    // Challenge and Elimination offer another duel only when the module's Playable
                    // query returns true.
                    nextDuelButton.SetActive(new ChallengeModule.Playable().Query());
                    break;
                case DuelType.BlitzPVE:
                    nextDuelButton.SetActive(false);
                    nextStageButton.SetActive(false);
                    restartButton.SetActive(false);
                    break;
                case DuelType.Elimination:
                    nextStageButton.SetActive(false);
                    restartButton.SetActive(false);
                    nextDuelButton.SetActive(new EliminationModule.Playable().Query());
                    break;
                default:
                    nextStageButton.SetActive(false);
                    nextDuelButton.SetActive(false);
                    restartButton.SetActive(false);
                    break;
            }

            // Re-enabling a layout group marks it dirty, so Unity recomputes spacing for the
            // buttons just shown or hidden.
            buttonGroup.enabled = false;
            buttonGroup.enabled = true;

            // Keeps every button disabled until the play-reward exit message arrives.
            Interactable = false;
        }

        /// <summary>
        /// Keeps only the portrait chain named below visible in the card view and hides every other
        /// active descendant.
        /// </summary>
        private void InitializeCardView(GameObject target)
        {
            // Called without includeInactive, so this returns only active objects, the target
            // itself included. Objects that are already inactive are not touched.
            var children = target.GetComponentsInChildren<Transform>();

            foreach (var child in children)
            {
                switch (child.name)
                {
                    case "CARD_Detail":
                    case "Groups":
                    case "CharacterGroup":
                    case "Character":
                        child.SetActive(true);
                        break;
                    default:
                        child.SetActive(false);
                        break;
                }
            }
        }

        /// <summary>
        /// Decides whether a stage counts as the last one, which hides the next-stage button.
        /// </summary>
        private bool IsLastStageID(DuelType duelType, int stageID)
        {
            switch (duelType)
            {
                case DuelType.SpecialMission:
                    // Probes stageID + 1 under the same difficulty. If that id's chapter is not
                    // unlocked, the current stage is treated as last even when more stages exist.
                    // For example, 105 probes the chapter of 106.
                    StageDifficulty stageDifficultyOfStageID = SpecialMissionDataManager.GetStageDifficultyByID(stageID);
                    int nextStageID = stageID + 1;
                    int chapterNumber = SpecialMissionDataManager.GetChapterNumberByID(nextStageID);
                    bool isNextStageUnlock = IsUnlockSpecialMission(chapterNumber, stageDifficultyOfStageID);
                    if (isNextStageUnlock == false)
                        return true;

                    return stageID == SpecialMissionDataManager.GetLastStageID(stageDifficultyOfStageID);
                case DuelType.CampaignStage:
                    return stageID == CampaignStageDataManager.GetLastStageID();
                case DuelType.Trial:
                    return stageID == OperationDataManager.GetLastStageID();
                case DuelType.OriginalStory:
                    var stageData = EventModeDataRepository.GetStageData(stageID);
                    // Compares against the last stage of the same event stage group, not across
                    // all groups.
                    return stageData.ID == EventModeDataRepository.GetLastStageId(stageData.StageGroupId);
                case DuelType.Infinity:
                    return InfinityModeDataRepository.IsLastStage(stageID);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Unlocked if the highest finished special-mission stage of this difficulty lies in the
        /// same or a later chapter. Otherwise asks the unlock system.
        /// </summary>
        private bool IsUnlockSpecialMission(int chapterNumber, StageDifficulty difficulty)
        {
            var query = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.SpecialMission, difficulty);

            if (query.Query())
            {
                int lastFinishedChapterNumber = SpecialMissionDataManager.GetChapterNumberByID(query.LastID);

                if (chapterNumber <= lastFinishedChapterNumber)
                {
                    return true;
                }
            }

            string key;
            if (difficulty == StageDifficulty.Normal)
            {
                // Chapter 1 or lower gets no number suffix. Normal chapter 1 becomes
                // "SpecialMission", Normal chapter 3 becomes "SpecialMission3", and Hard chapter 2
                // becomes "SpecialMissionHard2".
                key = $"SpecialMission{(chapterNumber <= 1 ? string.Empty : chapterNumber.ToString())}";
            }
            else
            {
                key = $"SpecialMissionHard{(chapterNumber <= 1 ? string.Empty : chapterNumber.ToString())}";
            }


            var isAvailableProgressQuery = new UnlockMessage.IsWillAvailableProgressQuery(key);

            bool isUnlock = false;
            // When the unlock query is answered, its IsAvailable flag decides. When it is not
            // answered at all, the chapter is treated as unlocked.
            if (isAvailableProgressQuery.Query())
            {
                if (isAvailableProgressQuery.IsAvailable)
                {
                    isUnlock = true;
                }
            }
            else
            {
                isUnlock = true;
            }

            return isUnlock;
        }

        /// <summary>
        /// Skips the bubble when a campaign stage had already been cleared before, or when there is
        /// no stage data. Non-campaign duels pass the first check.
        /// </summary>
        private void InitializeSpeechBubble(bool isWin, CampaignDuelSceneParameter duelSceneParameter, StageDataBase stageData)
        {
            if ((duelSceneParameter != null && duelSceneParameter.NeverClearedBefore == false) ||
                stageData == null)
            {
                return;
            }

            string message = null;

            // The localized text is preferred, falling back to the raw speech text when
            // translation returns empty. An empty key leaves message null, and then no bubble
            // appears.
            if (isWin && stageData.WinSpeechKey.IsNullOrEmpty() == false)
            {
                message = LocalizationDataRepository.TranslateText(stageData.WinSpeechKey);
                if (message.IsNullOrEmpty())
                {
                    message = stageData.WinSpeech;
                }
            }
            else if (isWin == false && stageData.LoseSpeechKey.IsNullOrEmpty() == false)
            {
                message = LocalizationDataRepository.TranslateText(stageData.LoseSpeechKey);
                if (message.IsNullOrEmpty())
                {
                    message = stageData.LoseSpeech;
                }
            }

            if (message != null)
            {
                // The bubble is placed on the nearest parent canvas and anchored to the card view,
                // using the displayed card's name.
                Canvas canvas = gameObject.GetComponentInParent<Canvas>();
                SpeechBubble.PopInstant(canvas, cardView.ViewType, cardView.GetCardInfo().CardName, message, cardView.transform);
            }
        }

        /// <summary>
        /// The Odin Button attribute exposes this in the inspector, and DisableInEditorMode limits
        /// it to play mode for testing.
        /// </summary>
        [Button(ButtonSizes.Large)]
        [DisableInEditorMode]
        private void ResetUIVictoryEffect()
        {
            fx_UIVictory_Front.SetActive(false);
            fx_UIVictory_Mid_pve.SetActive(false);
            fx_UIVictory_Back_pve.SetActive(false);
            fx_UIVictory_Mid_pvp.SetActive(false);
            fx_UIVictory_Back_pvp.SetActive(false);
        }

        [Button(ButtonSizes.Large)]
        [DisableInEditorMode]
        private void ShowPveUIVictoryEffect()
        {
            // Starts the delayed PVE sequence; the front layer is shared with the PVP variant.
            Chore.Execute(DelayedPlayPveUIVictoryEffect);
        }

        [Button(ButtonSizes.Large)]
        [DisableInEditorMode]
        private void ShowPvpUIVictoryEffect()
        {
            Chore.Execute(DelayedPlayPvpUIVictoryEffect);
        }

        /// <summary>
        /// Waits 0.4 seconds, then activates each layer before playing it, since
        /// ResetUIVictoryEffect left them inactive.
        /// </summary>
        private IEnumerator DelayedPlayPveUIVictoryEffect()
        {
            yield return WaitFor.Seconds(0.4f);

            fx_UIVictory_Front.SetActive(true);
            fx_UIVictory_Mid_pve.SetActive(true);
            fx_UIVictory_Back_pve.SetActive(true);

            fx_UIVictory_Front.Play();
            fx_UIVictory_Mid_pve.Play();
            fx_UIVictory_Back_pve.Play();

            yield break;
        }

        /// <summary>
        /// Same 0.4-second delay and activate-then-play order as the PVE sequence, using the PVP
        /// mid and back layers.
        /// </summary>
        private IEnumerator DelayedPlayPvpUIVictoryEffect()
        {
            yield return WaitFor.Seconds(0.4f);

            fx_UIVictory_Front.SetActive(true);
            fx_UIVictory_Mid_pvp.SetActive(true);
            fx_UIVictory_Back_pvp.SetActive(true);

            fx_UIVictory_Front.Play();
            fx_UIVictory_Mid_pvp.Play();
            fx_UIVictory_Back_pvp.Play();

            yield break;
        }
    }
}
