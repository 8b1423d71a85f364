/*
 * Runs the post-duel result screen, then routes the player to the next screen when they pick a
 * button. Construction captures one duel's outcome, either from explicit arguments or from the
 * result message held by MVStateModule. OnRegistered may first play a credits popup, then
 * AfterRegistered sends the result UI its data, queues tier-change and level-up popups on
 * PlayRewardModule, starts the reward presentation and sends analytics messages. GetDuelType works
 * out the mode from the runtime type of the stage data, falling back to the PVP data when there is
 * none, and every handler below branches on it. The GoToMenu, GoToNextGame, RetryStage and
 * ExitPlayReward handlers each turn that mode into a state switch or a UI history entry.
 */
namespace ClientMV.UI {
  using Melvezo;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using ClientMV.AssetBundle;
  using static ClientMV.Data.DB;
  using ClientMV.Data;
  using IxmeZa;
  using EvtaRel.Duel;
  using ClientMV.Presentation;
  using ClientMV.UI.Modal;
  using ClientMV.UI.DuelResult;
  using ClientMV.DuelScene;
  using static ClientMV.UI.PVP.ResultView;
  using static ClientMV.UI.DuelResult.DuelResultMessage;
  using ClientMV.Protocol;
  using SELRINOR.Network;
  using DrasaBex;
  using static ClientMV.UI.Modal.CongratulationsPopup;
  using static ClientMV.UI.Modal.ModalModule;
  using static Melvezo.ToyModule;
  using DuelType = EvtaRel.Duel.DuelType;

  /// <summary>
  /// Holds one finished duel's data in readonly fields and reacts to messages sent from the result
  /// screen and the reward presentation.
  /// </summary>
  public class DuelResultSceneModule : Module {
    /// <summary>
    /// PVP result data; GetDuelType reads its DuelType only when stageData is null, so results
    /// without stage data need it set.
    /// </summary>
    private readonly ShowResultView pvpData;
    /// <summary>
    /// Stage of the finished duel, or null for duels that have no stage; its runtime subclass
    /// decides the duel type.
    /// </summary>
    private readonly StageDataBase stageData;
    private readonly bool isWin;
    /// <summary>
    /// Scene parameter of the duel; campaign code casts it to CampaignDuelSceneParameter, and the
    /// PVE analytics path reads its StageId.
    /// </summary>
    private readonly DuelSceneParameter dsParam;
    private readonly DuelRewardResult rewardResult;
    private readonly string myLeaderName;
    private readonly string lastAttackerName;
    /// <summary>
    /// Per-mode result data; AfterRegistered reads the challenge and elimination tiers without null
    /// checks, so they must be set for those modes.
    /// </summary>
    private readonly DuelResultUI.ChallengeResultData challengeResultData;
    private readonly DuelResultUI.InfinityResultData infinityResultData;
    private readonly DuelResultUI.EliminationResultData eliminationResultData;

    /// <summary>
    /// Stage IDs checked by ShowRatingPopup; the second one also needs the "retry_rating"
    /// preference to be set.
    /// </summary>
    private const int SHOW_RATING_CAMPAIN_STAGE_ID = 100006;
    private const int SHOW_RATING_CAMPAIN_STAGE_ID_RETRY = 100310;

    /// <summary>
    /// Injected collaborators; AfterRegistered calls both without null checks, while the handlers
    /// check playerPrefsModule before using it.
    /// </summary>
    [Injection]
    private PlayRewardModule playReward;

    [Injection]
    private PlayerPrefsModule playerPrefsModule;

    /// <summary>
    /// Stores the outcome as given; the three mode-specific result objects default to null for
    /// modes that do not use them.
    /// </summary>
    public DuelResultSceneModule(ShowResultView pvpData, StageDataBase stageData, bool isWin, string myLeaderName, string lastAttackerName, DuelSceneParameter dsParam, DuelRewardResult rewardResult, DuelResultUI.ChallengeResultData challengeResultData = null,
                        DuelResultUI.InfinityResultData infinityResultData = null, DuelResultUI.EliminationResultData eliminationResultData = null) {
      this.isWin = isWin;
      this.stageData = stageData;
      this.pvpData = pvpData;
      this.dsParam = dsParam;
      this.rewardResult = rewardResult;
      this.challengeResultData = challengeResultData;
      this.infinityResultData = infinityResultData;
      this.eliminationResultData = eliminationResultData;
      this.myLeaderName = myLeaderName;
      this.lastAttackerName = lastAttackerName;
    }

    // 결과 장면의 ModuleSetup 이 이름으로 등록할 때: MVStateModule 이 보낸 결과(SwitchToDuelResult, ResultToShow)를 보여 줍니다
    public DuelResultSceneModule() : this((MVStateModule.SwitchToDuelResult)GameSystem.FindModule<MVStateModule>().ResultToShow) {
    }

    /// <summary>
    /// Unpacks each field of the state module's result message into the public constructor's
    /// arguments, in the same order.
    /// </summary>
    private DuelResultSceneModule(MVStateModule.SwitchToDuelResult msg) : this(msg.PvpData, msg.StageData, msg.IsWin, msg.MyLeaderName, msg.LastAttackerName, msg.DsParam, msg.RewardResult, msg.ChallengeResultData, msg.InfinityReultsData, msg.EliminationResultData) {
    }

    /// <summary>
    /// Picks the portrait name shown on the result screen, which AfterRegistered also uses as the
    /// voice key for modes other than campaign.
    /// </summary>
    private string GetResultSceneCharacterName(DuelType duelType) {
      switch (duelType) {
        case DuelType.SpecialMission: return myLeaderName;
        // The direct cast throws if a campaign stage arrives with a scene parameter of any other
        // type.
        case DuelType.CampaignStage:
          var campaignParam = (CampaignDuelSceneParameter)dsParam;
          // On a first-ever clear, "Me" is used as soon as the stage defines a win or a lose
          // speech key, even when only one of them is set.
          if (campaignParam.NeverClearedBefore) {
            if (!stageData.WinSpeechKey.IsNullOrEmpty() || !stageData.LoseSpeechKey.IsNullOrEmpty()) {
              return "Me";
            }
          }
          // Otherwise the last attacker's name wins when present, and the player's leader name is
          // the fallback.
          if (!lastAttackerName.IsNullOrEmpty())
            return lastAttackerName;
          return myLeaderName;
        default: return myLeaderName;
      }
    }

    /// <summary>
    /// Delays the normal result flow behind a credits popup only for a win on the last campaign
    /// stage by a player who had never cleared it.
    /// </summary>
    public override void OnRegistered() {
      // The type check on the next line guards the cast, so a campaign win with another parameter
      // type falls through to AfterRegistered.
      if (isWin && GetDuelType() == DuelType.CampaignStage && stageData.ID == DB.CampaignStageDataManager.GetLastStageID()) {
        if (dsParam is CampaignDuelSceneParameter && ((CampaignDuelSceneParameter)dsParam).NeverClearedBefore) {
          // AfterRegistered runs from OnPreComplete, so the result UI starts as the credits
          // finish, and OnComplete then closes the popup.
          new OpenYoutubePlayerPopup() {
            Name = "credits",
            UseFadeIn = false,
            OnPreComplete = () => { AfterRegistered(); },
            OnComplete = () => {
              new CloseYoutubePlayerPopup().Dispatch();
            },
          }.Dispatch();
          // Returning here keeps AfterRegistered from running twice, once now and once from the
          // popup callback.
          return;
        }
      }

      AfterRegistered();
    }

    /// <summary>
    /// Builds the whole result presentation once: it sends the UI data, queues popups, starts
    /// reward playback and sends analytics.
    /// </summary>
    private void AfterRegistered() {
      var duelType = GetDuelType();
      var portraitName = GetResultSceneCharacterName(duelType);

      // IsReward sums the item counts across every reward group; for example, groups holding 0 and
      // 2 items give 2, so it is true, and all-empty groups give false.
      InitializeResultUI initializeResultUIMsg = new InitializeResultUI() {
        IsWin = isWin,
        IsReward = rewardResult.Rewards.Sum(i => i.Count()) > 0,
        DuelType = duelType,
        StageDataBase = stageData,
        PVPData = pvpData,
        DuelScenePrarm = dsParam,
        ChallengeResultData = challengeResultData,
        InfinityResultData = infinityResultData,
        EliminationResultData = eliminationResultData,
        CharacterPortraitName = portraitName,
        DropRewards = ProductData.CreateProductDataList(rewardResult.DropRewards),
      };

      initializeResultUIMsg.Dispatch();

      // Set by at most one of the tier blocks below, since each block requires a different duel
      // type.
      Action AfterDoneAction = null;

      if (duelType == DuelType.SpecialMission) {
        playerPrefsModule.SetSpecialMissionUnlockResolved();
      }

      // Campaign results play no voice here; every other mode plays a win or defeat voice under
      // the portrait name.
      if (duelType != DuelType.CampaignStage) {
        VoiceHelper.PlayVoice(portraitName, isWin ? VoiceHelper.VoiceType.TURN_WIN : VoiceHelper.VoiceType.TURN_DEFEAT);
      }

      // Runs only when the challenge tier index changed; an unchanged tier adds no popup.
      if (duelType == DuelType.Challenge && challengeResultData.TierIndex != challengeResultData.PreTierIndex) {
        var serverDataModule = ServerDataModule.GetInstance();
        // The promote-reward lookup is keyed by the server's last challenge play time; when that
        // is missing it logs an error and uses the current UTC time.
        LastPlayTimeRow row = serverDataModule.User.LastPlayTime.TryRead();
        Timestamp time = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
        if (row != null && row.challenge.HasValue) {
          time = row.challenge.Value;
        } else {
          Trace.Error("TierChange - row.challenge 가 null 입니다");
        }

        var mailModule = MailModule.GetInstance();
        string key = "CHALLENGE_PROMOTE_REWARD";
        List<MailRewardData> promoteRewards = mailModule.PopPromoteRewards(key, time);

        Action confirmAction = null;
        Action closeAction = null;

        // A promotion with rewards shows a reward button that opens the mail rewards, while one
        // without rewards offers only a close action; either path ends by dispatching
        // OnClosePopup.
        if (challengeResultData.TierIndex > challengeResultData.PreTierIndex) {
          if (promoteRewards.Any()) {
            confirmAction = () => {
              new OpenMailRewardCall() {
                RewardKey = key,
                RewardDataList = promoteRewards,
                OnCloseAction = () => {
                  new PlayRewardModule.OnClosePopup().Dispatch();
                },
              }.Dispatch();
            };
          } else {
            closeAction = () => {
              new PlayRewardModule.OnClosePopup().Dispatch();
            };
          }

          // The congratulations popup is only wrapped in an action here; it opens later, when
          // PlayRewardModule runs the queued action.
          AfterDoneAction = () => {
            new OpenCongraturationsPopup() {
              Type = CongraturationType.Medal,
              DuelType = DuelType.Challenge,
              Tier = challengeResultData.TierIcon,
              OnClose = closeAction,
              OnClickReward = confirmAction,
            }.Dispatch();
          };

        } else if (challengeResultData.TierIndex < challengeResultData.PreTierIndex) {
          // A demotion shows a dialogue whose localized text is formatted with the new tier icon
          // as its argument.
          AfterDoneAction = () => {
            new OpenDialogueMessage() {
              Description = string.Format(KoreanFormatter.CurrentInfo, LocalizationDataRepository.TranslateText("Text/Challenge/Result/TierDown"), challengeResultData.TierIcon),
              ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
              OnConfirmAction = () => {
                new PlayRewardModule.OnClosePopup().Dispatch();
              },
            }.Dispatch();
          };
        }
      }

      // Same flow as the challenge block, using the elimination play time, the elimination reward
      // key and the elimination tiers.
      if (duelType == DuelType.Elimination && eliminationResultData.TierIndex != eliminationResultData.PreTierIndex) {
        var serverDataModule = ServerDataModule.GetInstance();
        LastPlayTimeRow row = serverDataModule.User.LastPlayTime.TryRead();
        Timestamp time = Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC);
        if (row != null && row.elimination.HasValue) {
          time = row.elimination.Value;
        } else {
          Trace.Error("TierChange - row.elimination 가 null 입니다");
        }

        var mailModule = MailModule.GetInstance();
        string key = "ELIMINATION_PROMOTE_REWARD";
        List<MailRewardData> promoteRewards = mailModule.PopPromoteRewards(key, time);

        Action confirmAction = null;
        Action closeAction = null;

        if (eliminationResultData.TierIndex > eliminationResultData.PreTierIndex) {
          if (promoteRewards.Any()) {
            confirmAction = () => {
              new OpenMailRewardCall() {
                RewardKey = key,
                RewardDataList = promoteRewards,
                OnCloseAction = () => {
                  new PlayRewardModule.OnClosePopup().Dispatch();
                },
              }.Dispatch();
            };
          } else {
            closeAction = () => {
              new PlayRewardModule.OnClosePopup().Dispatch();
            };
          }

          AfterDoneAction = () => {
            new OpenCongraturationsPopup() {
              Type = CongraturationType.Medal,
              DuelType = DuelType.Elimination,
              Tier = eliminationResultData.TierIcon,
              OnClose = closeAction,
              OnClickReward = confirmAction,
            }.Dispatch();
          };

        } else if (eliminationResultData.TierIndex < eliminationResultData.PreTierIndex) {
          AfterDoneAction = () => {
            new OpenDialogueMessage() {
              Description = string.Format(KoreanFormatter.CurrentInfo, LocalizationDataRepository.TranslateText("Text/Challenge/Result/TierDown"), eliminationResultData.TierIcon),
              ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm"),
              OnConfirmAction = () => {
                new PlayRewardModule.OnClosePopup().Dispatch();
              },
            }.Dispatch();
          };
        }
      }

      // Infinity stages in chapter index 0 dispatch the clear-stage call here, whether or not the
      // duel was won, because OnExitPlayReward skips it for Infinity.
      if (duelType == DuelType.Infinity) {
        var stageId = stageData.ID;
        InfinityChapterData chapterData = InfinityModeDataRepository.GetChapterDataByStageId(stageId);
        if (chapterData != null && chapterData.Index == 0) {
          new UnlockMessage.ClearStageCall().Dispatch();
        }
      }

      // The level-up popup is queued before the tier popup, so it comes first in the queue when a
      // duel causes both.
      if (new IsLevelUp().Query()) {
        playReward.EnqueuePopupAction(() => {
          new LevelUpPopupMessage() {
            OnClickClose = () => {
              new PlayRewardModule.OnClosePopup().Dispatch();
            },
          }.Dispatch();
        });
      }

      if (AfterDoneAction != null) {
        playReward.EnqueuePopupAction(AfterDoneAction);
      }

      // Infinity rewards go through their own initializer; both paths must run before
      // PlayPresentation starts playback.
      if (duelType == DuelType.Infinity) {
        playReward.InfinityInitialize(rewardResult.Rewards);
      } else {
        playReward.Initialize(rewardResult.Rewards);
      }
      playReward.PlayPresentation();

      // Called after playback starts, so the rating prompt is dispatched on top of the reward
      // flow.
      ShowRatingPopup();

      // Wins with stage data report that stage's ID. GetDuelType never returns PVE when stageData
      // is set, so the PVE branch runs only for stage-less PVE results, won or lost, and uses the
      // scene parameter's stage ID.
      if (stageData != null && isWin) {
        SendDuelLogTabjoy(GetDuelType(), stageData.ID);
      } else if (GetDuelType() == DuelType.PVE) {
        SendDuelLogTabjoy(GetDuelType(), dsParam.StageId);
      }

      // Losses also send placement messages, after any win-or-PVE report above.
      if (!isWin) {
        SendBattleLosePlacement(GetDuelType());
      }
    }

    /// <summary>
    /// Yields only when the stage is the campaign stage AssetBundleModule marks as the last
    /// tutorial stage; it then waits for that module to finish initializing.
    /// </summary>
    private IEnumerator ShowDownloadScreenIfNeed() {
      var campaignStageData = stageData as CampaignStageData;
      if (campaignStageData != null && campaignStageData.ID == AssetBundleModule.LastStageOfTutorial) {
        yield return GameSystem.FindModule<AssetBundleModule>().WaitDoneInitialize();
      }
    }

    /// <summary>
    /// Handles the menu button by returning to the hub screen of the mode just played; it is a
    /// coroutine so the campaign case can wait for asset setup first.
    /// </summary>
    [Handler]
    private IEnumerator OnGoToMenu(GoToMenu msg) {
      var duelType = GetDuelType();
      switch (duelType) {
        case DuelType.PVE:
          // A PVE duel started from rank standby, as recorded in the "StartBattlePractices"
          // preference, returns there; the break inside the if leaves the switch before the
          // main-menu fallback.
          if (playerPrefsModule != null && playerPrefsModule.PlayerPrefsReady()) {
            string value = playerPrefsModule.GetString("StartBattlePractices");
            if (value == "RankStandby") {
              new MVStateModule.SwitchToState(MVStateModule.State.RankStandby).Dispatch();
              break;
            }
          }
          new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
          break;
        case DuelType.SpecialMission:
          new MVStateModule.SwitchToSpecialMission() {
            StageId = null,
          }.Dispatch();
          break;
        case DuelType.CampaignStage:
          // The campaign case waits on the asset-bundle check before switching to the world map.
          yield return ShowDownloadScreenIfNeed();
          GameSystem.Dispatch(new MVStateModule.SwitchToWorldmap());
          break;
        case DuelType.OriginalStory:
          var eventModeStageData = (EventModeStageData)stageData;
          var eventModeStageGroupData = DB.EventModeDataRepository.GetStageGroupData(eventModeStageData.StageGroupId);
          new MVStateModule.SwitchToEventMode() {
            StageGroupId = eventModeStageData.StageGroupId,
            IsDailyEvent = eventModeStageGroupData.IsDailyEvent(),
          }.Dispatch();
          break;
        case DuelType.Trial:
          new MVStateModule.SwitchToState(MVStateModule.State.Operation).Dispatch();
          break;
        // Challenge and elimination switch screens only when the Playable query passes; otherwise
        // nothing is dispatched and the player stays on the result screen.
        case DuelType.Challenge: {
            var playable = new ChallengeModule.Playable() {
              SwitchToBattleScene = true,
              ShowMessage = true,
            };
            if (playable.Query()) {
              new MVStateModule.SwitchToState(MVStateModule.State.ArenaPreparation).Dispatch();
            }
          }
          break;
        case DuelType.Infinity:
          new MVStateModule.SwitchToState(MVStateModule.State.Infinity).Dispatch();
          break;
        case DuelType.BlitzPVE:
          new MVStateModule.SwitchToState(MVStateModule.State.Blitz).Dispatch();
          break;
        case DuelType.Elimination: {
            var playable = new EliminationModule.Playable() {
              ShowMessage = true,
            };
            if (playable.Query()) {
              new MVStateModule.SwitchToContentsDeckEditor() {
                DeckType = ClientMV.DeckEditor.DeckType.Elimination
              }.Dispatch();
            }
          }
          break;
        default:
          new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
          break;
      }
    }

    /// <summary>
    /// Handles the next button, which moves on to the following stage or match of the same mode.
    /// </summary>
    [Handler]
    private IEnumerator OnNextToGame(GoToNextGame msg) {
      var duelType = GetDuelType();
      switch (duelType) {
        case DuelType.RandomPVP:
          new MVStateModule.SwitchToMatching(DuelType.RandomPVP).Dispatch();
          break;
        case DuelType.PVE:
          DuelFactory.CreateDuel(JoinBattleLineModule.TUTORIAL_AI_PRACTICE_ID);
          break;
        case DuelType.SpecialMission:
          // The next stage is assumed to be ID + 1. The stage popup opens unless the current stage
          // is the last one of its difficulty; with current ID 7 and last ID 10 it opens stage 8
          // with the popup.
          var difficulty = DB.SpecialMissionDataManager.GetStageDifficultyByID(stageData.ID);
          var isOpenPopup = stageData.ID != DB.SpecialMissionDataManager.GetLastStageID(difficulty);
          new MVStateModule.SwitchToSpecialMission() {
            StageId = stageData.ID + 1,
            isOpenPopup = isOpenPopup,
          }.Dispatch();
          break;
        case DuelType.CampaignStage:
          // Opens the world map at the cleared stage and auto-starts the stage data's NextStageID,
          // after the same asset-bundle wait as the menu button.
          CampaignStageData _stageData = (CampaignStageData)stageData;
          var nextStageId = _stageData.NextStageID;
          var stageId = stageData.ID;
          yield return ShowDownloadScreenIfNeed();
          new MVStateModule.SwitchToWorldmap() {
            InitialStageID = stageId,
            AutoStartStageID = nextStageId,
          }.Dispatch();
          break;
        case DuelType.OriginalStory:
          var eventModeStageData = (EventModeStageData)stageData;
          var eventModeStageGroupData = DB.EventModeDataRepository.GetStageGroupData(eventModeStageData.StageGroupId);
          int? nextStageID = null;
          // At the last stage of an event group no stage popup is requested, and OpenPopupStageId
          // stays null.
          if (eventModeStageData.ID != DB.EventModeDataRepository.GetLastStageId(eventModeStageData.StageGroupId)) {
            nextStageID = DB.EventModeDataRepository.GetNextStageId(stageData.ID);
          }
          new MVStateModule.SwitchToEventMode() {
            StageGroupId = eventModeStageData.StageGroupId,
            OpenPopupStageId = nextStageID,
            IsDailyEvent = eventModeStageGroupData.IsDailyEvent(),
          }.Dispatch();
          break;
        // Trial always opens stage ID + 1 with its popup; no last-stage check is made here.
        case DuelType.Trial:
          new MVStateModule.SwitchToOperation() {
            StageId = stageData.ID + 1,
            isOpenPopup = true,
          }.Dispatch();
          break;
        case DuelType.Challenge:
          new ChallengeModule.StartDuelCall().Dispatch();
          break;
        case DuelType.Elimination: {
            var playable = new EliminationModule.Playable() {
              ShowMessage = true,
            };
            if (playable.Query()) {
              new EliminationModule.StartDuelCall().Dispatch();
            }
          }
          break;
        // Infinity dispatches nothing, so this button causes no screen change for that mode.
        case DuelType.Infinity:
          break;
        default:
          new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
          break;
      }
    }

    /// <summary>
    /// Handles retry by reopening the same stage ID in each stage-based mode; unlike the next and
    /// menu buttons it runs without the asset-bundle wait.
    /// </summary>
    [Handler]
    private void OnRetryStage(RetryStage msg) {
      var duelType = GetDuelType();
      switch (duelType) {
        case DuelType.RandomPVP:
          new MVStateModule.SwitchToMatching(DuelType.RandomPVP).Dispatch();
          break;
        case DuelType.PVE:
          DuelFactory.CreateDuel(JoinBattleLineModule.TUTORIAL_AI_PRACTICE_ID);
          break;
        case DuelType.SpecialMission:
          new MVStateModule.SwitchToSpecialMission() {
            StageId = stageData.ID,
            isOpenPopup = true,
          }.Dispatch();
          break;
        // Both the initial and the auto-start stage are the current stage, so the world map
        // restarts the same duel.
        case DuelType.CampaignStage:
          new MVStateModule.SwitchToWorldmap() {
            InitialStageID = stageData.ID,
            AutoStartStageID = stageData.ID
          }.Dispatch();
          break;
        case DuelType.OriginalStory:
          var eventModeStageData = (EventModeStageData)stageData;
          var eventModeStageGroupData = DB.EventModeDataRepository.GetStageGroupData(eventModeStageData.StageGroupId);
          new MVStateModule.SwitchToEventMode() {
            StageGroupId = eventModeStageData.StageGroupId,
            OpenPopupStageId = stageData.ID,
            IsDailyEvent = eventModeStageGroupData.IsDailyEvent(),
          }.Dispatch();
          break;
        case DuelType.Trial:
          new MVStateModule.SwitchToOperation() {
            StageId = stageData.ID,
            isOpenPopup = true,
          }.Dispatch();
          break;
        case DuelType.Challenge: {
            var playable = new ChallengeModule.Playable() {
              SwitchToBattleScene = true,
              ShowMessage = true,
            };
            if (playable.Query()) {
              new MVStateModule.SwitchToState(MVStateModule.State.ArenaPreparation).Dispatch();
            }
          }
          break;
        case DuelType.Elimination: {
            var playable = new EliminationModule.Playable() {
              ShowMessage = true,
            };
            if (playable.Query()) {
              new EliminationModule.StartDuelCall().Dispatch();
            }
          }
          break;
        // Modes with no case, such as Infinity and BlitzPVE, fall back to the main menu on retry.
        default:
          new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch();
          break;
      }
    }

    /// <summary>
    /// Runs when the reward presentation ends: it reports stage clears and pushes a UI history
    /// entry whose back action returns to the mode's hub.
    /// </summary>
    [Handler]
    private void OnExitPlayReward(PlayRewardModule.ExitPlayReward msg) {
      var duelType = GetDuelType();

      // Every won stage duel except Infinity dispatches the clear here; Infinity clears are sent
      // from AfterRegistered.
      if (isWin && stageData != null && duelType != DuelType.Infinity) {
        new UnlockMessage.ClearStageCall().Dispatch();
      }

      // Server and PVP duel types all share the main-menu "Battle" entry, the same one the default
      // case pushes.
      switch (duelType) {
        case DuelType.RandomPVP:
        case DuelType.FriendPVP:
        case DuelType.RankingPVP:
        case DuelType.ServerPVE:
        case DuelType.RankingPVE:
        case DuelType.BlitzServerPVE:
        case DuelType.LabArena:
          new UIHistoryModule.PushHistory() {
            Name = "Battle",
            NameKey = "Text/UIHistory/UIHistoryData/Name/Battle",
            OnBack = () => { new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch(); },
          }.Dispatch();
          break;
        case DuelType.PVE:
          // Uses the same "StartBattlePractices" check as the menu button, so back returns to rank
          // standby when the duel came from there.
          if (playerPrefsModule != null && playerPrefsModule.PlayerPrefsReady()) {
            string value = playerPrefsModule.GetString("StartBattlePractices");
            if (value == "RankStandby") {
              new UIHistoryModule.PushHistory() {
                Name = "Rank",
                NameKey = "Text/UIHistory/UIHistoryData/Name/Rank",
                OnBack = () => { new MVStateModule.SwitchToState(MVStateModule.State.RankStandby).Dispatch(); },
              }.Dispatch();
              break;
            }
          }
          new UIHistoryModule.PushHistory() {
            Name = "Battle",
            NameKey = "Text/UIHistory/UIHistoryData/Name/Battle",
            OnBack = () => { new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch(); },
          }.Dispatch();
          break;
        case DuelType.SpecialMission:
          new UIHistoryModule.PushHistory() {
            Name = "SpecialMission",
            NameKey = "Text/UIHistory/UIHistoryData/Name/SpecialMission",
            OnBack = () => {
              new MVStateModule.SwitchToSpecialMission() {
                StageId = null,
              }.Dispatch();
            },
          }.Dispatch();
          break;
        case DuelType.CampaignStage:
          // The tutorial module decides whether the back button is hidden, and it is only asked
          // when this entry is pushed.
          new UIHistoryModule.PushHistory() {
            Name = "Campain",
            NameKey = "Text/UIHistory/UIHistoryData/Name/WorldMap",
            OnBack = () => { GameSystem.Dispatch(new MVStateModule.SwitchToWorldmap()); },
            IsHideBackButton = GameSystem.FindModule<TutorialModule>().HideBackButton()
          }.Dispatch();
          break;
        case DuelType.OriginalStory: {
            var eventModeStageData = (EventModeStageData)stageData;
            var eventModeStageGroupData = DB.EventModeDataRepository.GetStageGroupData(eventModeStageData.StageGroupId);
            // The daily-event flag is read once and captured, so the history name, key and back
            // action all stay consistent.
            bool isDailyEvent = eventModeStageGroupData.IsDailyEvent();
            new UIHistoryModule.PushHistory() {
              Name = isDailyEvent ? "DailyStage" : "EventMode",
              NameKey = isDailyEvent ? "Text/UIHistory/UIHistoryData/Name/DailyStage" : "Text/UIHistory/UIHistoryData/Name/EventMode",
              OnBack = () => {
                new MVStateModule.SwitchToEventMode() {
                  StageGroupId = eventModeStageData.StageGroupId,
                  IsDailyEvent = isDailyEvent,
                }.Dispatch();
              },
            }.Dispatch();
            break;
          }
        case DuelType.Trial:
          new UIHistoryModule.PushHistory() {
            Name = "Operation",
            NameKey = "Text/UIHistory/UIHistoryData/Name/Operation",
            OnBack = () => { new MVStateModule.SwitchToState(MVStateModule.State.Operation).Dispatch(); },
          }.Dispatch();
          break;
        // The back action checks playability again when it is pressed, not when the entry is
        // pushed.
        case DuelType.Challenge:
          new UIHistoryModule.PushHistory() {
            Name = "Challenge",
            NameKey = "Text/UIHistory/UIHistoryData/Name/Challenge",
            OnBack = () => {
              var playable = new ChallengeModule.Playable() {
                SwitchToBattleScene = true,
                ShowMessage = true,
              };
              if (playable.Query()) {
                new MVStateModule.SwitchToState(MVStateModule.State.ArenaPreparation).Dispatch();
              }
            }
          }.Dispatch();
          break;
        case DuelType.Elimination:
          new UIHistoryModule.PushHistory() {
            Name = "Elimination",
            NameKey = "Text/UIHistory/UIHistoryData/Name/Elimination",
            OnBack = () => { new MVStateModule.SwitchToState(MVStateModule.State.Laboratory).Dispatch(); },
          }.Dispatch();
          break;
        case DuelType.Infinity:
          new UIHistoryModule.PushHistory() {
            Name = "Infinity",
            NameKey = "Text/UIHistory/UIHistoryData/Name/Infinity",
            OnBack = () => { new MVStateModule.SwitchToState(MVStateModule.State.Infinity).Dispatch(); },
          }.Dispatch();
          break;
        default:
          new UIHistoryModule.PushHistory() {
            Name = "Battle",
            NameKey = "Text/UIHistory/UIHistoryData/Name/Battle",
            OnBack = () => { new MVStateModule.SwitchToState(MVStateModule.State.MainMenu).Dispatch(); },
          }.Dispatch();
          break;
      }
    }

    /// <summary>
    /// Derives the mode from the stage data's runtime type; a stage of any other type counts as
    /// RandomPVP.
    /// </summary>
    private DuelType GetDuelType() {
      if (stageData != null) {
        if (stageData is SpecialMissionData) {
          return DuelType.SpecialMission;
        } else if (stageData is CampaignStageData)
          return DuelType.CampaignStage;
        else if (stageData is EventModeStageData)
          return DuelType.OriginalStory;
        else if (stageData is OperationData)
          return DuelType.Trial;
        else if (stageData is InfinityStageData) {
          return DuelType.Infinity;
        } else if (stageData is BlitzModeStageData) {
          return DuelType.BlitzPVE;
        }
        else
          return DuelType.RandomPVP;
      } else {
        // Without stage data the mode comes from the PVP result, so pvpData must not be null in
        // that case.
        return pvpData.DuelType;
      }
    }

    /// <summary>
    /// Dispatches the rating prompt only after every gate passes: stage data exists, it is one of
    /// the two rating stages, preferences are ready, and no completion is recorded.
    /// </summary>
    private void ShowRatingPopup() {
      if (stageData == null) {
        return;
      }

      if (stageData.ID != SHOW_RATING_CAMPAIN_STAGE_ID && stageData.ID != SHOW_RATING_CAMPAIN_STAGE_ID_RETRY) {
        return;
      }

      PlayerPrefsModule playerPrefsModule = GameSystem.FindModule<PlayerPrefsModule>();
      if (playerPrefsModule == null || !playerPrefsModule.PlayerPrefsReady()) {
        return;
      }

      // Any non-empty value under "rating_complete" stops the prompt for good on this device's
      // preferences.
      string completedValue = playerPrefsModule.GetString("rating_complete", string.Empty);
      if (!completedValue.IsNullOrEmpty()) {
        return;
      }

      // 재도전으로 돌입했으면?
      if (stageData.ID == SHOW_RATING_CAMPAIN_STAGE_ID_RETRY) {
        // The retry rating stage shows the prompt only when a non-empty "retry_rating" value has
        // been stored.
        string retryValue = playerPrefsModule.GetString("retry_rating", string.Empty);
        if (retryValue.IsNullOrEmpty()) {
          return;
        }
      }

      // Requires a win, a campaign duel type and a stage the campaign data manager knows about.
      if (isWin && GetDuelType() == DuelType.CampaignStage && DB.CampaignStageDataManager.ContainsStageData(stageData.ID)) {
        new OpenRatingMessage().Dispatch();
      }
    }

    /// <summary>
    /// Maps specific stage IDs to a funnel label and/or a placement ID, then sends whichever of the
    /// two were set; unlisted IDs send nothing.
    /// </summary>
    private void SendDuelLogTabjoy(DuelType duelType, int stageID) {
      string paramFunnel = string.Empty;
      string paramPlacement = string.Empty;
      if (duelType == DuelType.CampaignStage) {
        switch (stageID) {
          case 100001:
            paramFunnel = "12_1-1_Complete";
            break;
          case 100002:
            paramFunnel = "19_1-2_Complete";
            // Only this stage also dispatches the account-link suggestion, besides its funnel
            // label.
            new SugestAccountLink().Dispatch();
            break;
          case 100003:
            paramFunnel = "24_1-3_Complete";
            break;
          case 100004:
            paramFunnel = "31_1-4 Complete";
            break;
          case 100005:
            paramFunnel = "35_1-5_Complete";
            break;
          case 100006:
            paramFunnel = "37_1-6_Complete";
            break;
          case 100007:
            paramFunnel = "42_1-7_Complete";
            break;
          case 100008:
            paramFunnel = "45_1-8_Complete";
            break;
          case 100009:
            paramFunnel = "50_1-9_Complete";
            paramPlacement = "Storymode_Clear19";
            break;
          case 100205:
            paramPlacement = "Storymode_Clear25";
            break;
          case 100210:
            paramPlacement = "Storymode_Clear210";
            break;
          case 100305:
            paramPlacement = "Storymode_Clear35";
            break;
          case 100310:
            paramPlacement = "Storymode_Clear310";
            break;
        }
      } else if (duelType == DuelType.SpecialMission) {
        switch (stageID) {
          case 200001:
            paramFunnel = "56_SM1_Complete";
            break;
          case 200002:
            paramFunnel = "58_SM2_Complete";
            break;
          case 200003:
            paramFunnel = "60_SM3_Complete";
            break;
          case 200004:
            paramFunnel = "63_SM4_Complete";
            break;
          case 200010:
            paramPlacement = "SpecialMission_Clear110";
            break;
          case 200015:
            paramPlacement = "SpecialMission_Clear25";
            break;
          case 200020:
            paramPlacement = "SpecialMission_Clear210";
            break;
          case 200025:
            paramPlacement = "SpecialMission_Clear35";
            break;
          case 200030:
            paramPlacement = "SpecialMission_Clear310";
            break;
        }
      } else if (duelType == DuelType.PVE) {
        // Every PVE result reaching here reports the same funnel label, whatever the stage ID.
        paramFunnel = "53_AIBattle_Complete";
      }

      // Empty values mean no mapping matched, so each report is sent only when its string was
      // filled.
      if (!paramFunnel.IsNullOrEmpty()) {
        new ReportFunnelMessage() {
          FunnelInfo = paramFunnel,
        }.Dispatch();
      }

      if (!paramPlacement.IsNullOrEmpty()) {
        new CreateTapjoyPlacement() {
          placementID = paramPlacement,
        }.Dispatch();
      }
    }

    /// <summary>
    /// Sends a mode-specific failure placement when one is mapped, then always the generic one; a
    /// Challenge loss sends "Battle_Fail_Arena" and then "Battle_Fail".
    /// </summary>
    private void SendBattleLosePlacement(DuelType duelType) {
      string paramPlacement = string.Empty;
      switch (duelType) {
        case DuelType.CampaignStage:
          paramPlacement = "Battle_Fail_Story";
          break;
        case DuelType.SpecialMission:
          paramPlacement = "Battle_Fail_Special";
          break;
        case DuelType.PVE:
          paramPlacement = "Battle_Fail_AI";
          break;
        case DuelType.Trial:
          paramPlacement = "Battle_Fail_Challenge";
          break;
        case DuelType.RandomPVP:
          paramPlacement = "Battle_Fail_Quick";
          break;
        case DuelType.Challenge:
          paramPlacement = "Battle_Fail_Arena";
          break;
        case DuelType.Elimination:
          paramPlacement = "Battle_Fail_Arena";
          break;
      }

      if (!paramPlacement.IsNullOrEmpty()) {
        new CreateTapjoyPlacement() {
          placementID = paramPlacement,
        }.Dispatch();
      }

      // Sent for every loss, including modes with no specific mapping, such as Infinity.
      new CreateTapjoyPlacement() {
        placementID = "Battle_Fail",
      }.Dispatch();
    }

  }
}
