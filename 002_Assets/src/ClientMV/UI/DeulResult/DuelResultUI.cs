/*
 * Builds the duel result screen from one InitializeResultUI message. It picks one of three
 * layouts: challenge rewards, infinity rewards, or the general result with optional PVP, used-deck
 * and sub-quest panels. It then fills the background, title, buttons and leader-card panel through
 * the Initialize helpers. InitializeResult records in isWin and duelType whether a win effect is
 * due, and the CompletedTransition handler reads them to play the PVE or PVP victory particles
 * after a 0.4 second delay. InitializeButton leaves every button non-interactable until
 * PlayRewardModule.ExitPlayReward is handled, so the result message has to arrive before both the
 * transition end and the reward exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using ClientMV.Data;
using ClientMV.DuelScene;
using ClientMV.Localization;
using static ClientMV.Presentation.SceneTransition;
using ClientMV.Sound;
using ClientMV.UI.DuelResult;
using SELRINOR.Network;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

namespace ClientMV.UI.DeulResult
{
  using static ClientMV.Data.DB;
  public class DuelResultUI : MVUIPartBehaviour
  {
    /// <summary>
    /// Challenge-mode figures carried by the initialize message; this class passes the whole object
    /// to ChallengeRewardsUI.Init and reads none of its fields itself.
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
    /// Infinity-mode outcome; Initialize passes each field, together with the stage ID, to
    /// InfinityRewardUI.Initialize, and each NewRecord flag belongs to the value declared just
    /// above it.
    /// </summary>
    public class InfinityResultData
    {
      public int Rank;
      public bool RankNewRecord;
      public int Wave;
      public bool WaveNewRecord;
      public int Turn;
      public bool TurnNewRecord;
      public List<ProductData> TotalRewardList;
    }

    [SceneObject("./TitleText")]
    private Text titleText;

    [SceneObject("./BFBackground")]
    private BattlefieldBackground battlefieldBackground;

    [SceneObject("./BackgroundImage")]
    private Image background;

    [SceneObject("./Result")]
    private StatusSelector resultSelector;

    [SceneObject("./Result/CARD_Detail")]
    private CardView cardView;

    [SceneObject("./Result/CARD_Detail/Character")]
    private UIEffect uiEffect;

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
    /// Written only by InitializeResult, and set to true only on branches that show a win layout;
    /// otherwise it keeps false and the transition handler plays nothing.
    /// </summary>
    private bool isWin;

    /// <summary>
    /// Holds null, "PVP" or "PVE", written by InitializeResult together with isWin; the transition
    /// handler compares it against those two literals to choose the effect set.
    /// </summary>
    private string duelType;

    /// <summary>
    /// Reading reports only the go-to-menu button, while writing sets all five buttons and both
    /// child panels, so the getter relies on everything being changed through this setter.
    /// </summary>
    public bool Interactable
    {
      get
      {
        return goToMenuButton.interactable;
      }

      set
      {
        goToMenuButton.interactable = value;
        nextStageButton.interactable = value;
        nextDuelButton.interactable = value;
        restartButton.interactable = value;
        historyButton.interactable = value;
        pvpInfoUI.Interactable = value;
        usedDeckListUI.Interactable = value;
      }
    }

    /// <summary>
    /// Next-stage and search-opponent both dispatch GoToNextGame; InitializeButton decides per duel
    /// type which of them is visible. All victory particles start switched off so none show before
    /// a win is confirmed.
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

      ResetUIVictoryEffect();
    }

    [Handler]
    private void OnHandle(PlayRewardModule.ExitPlayReward msg)
    {
      Interactable = true;
    }

    [Handler]
    private void Initialize(DuelResultMessage.InitializeResultUI msg)
    {
      // The history listener is attached only when PVP data exists and the History feature is not
      // hidden; a click re-dispatches the PVPData message itself.
      if (msg.PVPData == null || FeatureMatrix.Get("History") == FeatureOption.Hide)
      {
        historyButton.SetActive(false);
      }
      else
      {
        historyButton.onClick.AddListener(() =>
        {
          msg.PVPData.Dispatch();
          SoundModule.PlayUISound(UISound.Click);
        });
      }

      // Exactly one layout branch runs: challenge data takes precedence over infinity data, and
      // the last branch handles every other result.
      if (msg.ChallengeResultData != null)
      {
        this.challengeRewardsUI.Init(msg.ChallengeResultData);

        InitializeBackground(msg.StageDataBase);
        InitializeTitle(msg.IsWin, msg.DuelType, msg.StageDataBase);
        InitializeButton(msg.IsWin, msg.DuelType, msg.StageDataBase, false);
        // In challenge mode the portrait comes from the deck currently selected in DeckModule, not
        // from the message.
        InitializeResult(msg.IsWin, msg.DuelType, GameSystem.FindModule<DeckModule>().CurrentDeckInfo.LeaderCard, msg.StageDataBase);

        subQuestUI.SetActive(false);
        usedDeckListUI.SetActive(false);
      }
      else if (msg.InfinityResultData != null)
      {
        var data = msg.InfinityResultData;
        this.infinityRewardUI.Initialize(msg.StageDataBase.ID, data.Rank, data.Wave, data.Turn, data.RankNewRecord, data.WaveNewRecord, data.TurnNewRecord, data.TotalRewardList);

        InitializeBackground(msg.StageDataBase);
        InitializeTitle(msg.IsWin, msg.DuelType, msg.StageDataBase);
        InitializeButton(msg.IsWin, msg.DuelType, msg.StageDataBase, false);
        InitializeResult(msg.IsWin, msg.DuelType, msg.CharacterPortraitName, msg.StageDataBase);
        
        subQuestUI.SetActive(false);
        usedDeckListUI.SetActive(false);
      }
      else
      {
        // Always false in this branch, so the go-to-menu button is shown for every non-reward
        // result.
        bool isDisableGoToMenuButton = false;
        InitializeBackground(msg.StageDataBase);
        InitializeTitle(msg.IsWin, msg.DuelType, msg.StageDataBase);
        InitializeButton(msg.IsWin, msg.DuelType, msg.StageDataBase, isDisableGoToMenuButton);

        // The PVP panel needs both the result data and a PVP scene parameter holding the room's
        // two players; without either, the portrait falls back to the message's
        // CharacterPortraitName.
        if ((msg.PVPData != null) && (msg.DuelScenePrarm as PVPDuelSceneParameter) != null)
        {
          // Here win always ends up holding the local player's name and lose the opponent's.
          // Example: local player A, in playerA's slot, loses to B, so win is A and lose is B.
          // opponentInfo becomes playerB because win matches playerA, and myUserInfo becomes
          // playerA because lose does not match playerA.
          var lose = msg.IsWin ? msg.PVPData.Loser : msg.PVPData.Winner;
          var win = msg.IsWin ? msg.PVPData.Winner : msg.PVPData.Loser;
          var roomInfo = (msg.DuelScenePrarm as PVPDuelSceneParameter).RoomInfo;
          var opponentInfo = win == roomInfo.playerA.userName ? roomInfo.playerB : roomInfo.playerA;
          var myUserInfo = lose == roomInfo.playerA.userName ? roomInfo.playerB : roomInfo.playerA;
          pvpInfoUI.Initialize(msg.PVPData.ElapsedTime, win, lose, opponentInfo.deckInfo);
          InitializeResult(msg.IsWin, msg.DuelType, myUserInfo.deckInfo.LeaderCard, msg.StageDataBase);
        }
        else
        {
          InitializeResult(msg.IsWin, msg.DuelType, msg.CharacterPortraitName, msg.StageDataBase);
        }

        // The used-deck panel opens only on a loss in SpecialMission, Trial or OriginalStory, and
        // it shows the current user's selected deck.
        var isOpenUsedDeckList = msg.DuelType == DuelType.SpecialMission || msg.DuelType == DuelType.Trial || msg.DuelType == DuelType.OriginalStory;
        if (isOpenUsedDeckList && !msg.IsWin)
        {
          var userName = GameSystem.FindModule<ServerDataModule>().UserName;
          var deckInfo = GameSystem.FindModule<DeckModule>().CurrentDeckInfo;
          usedDeckListUI.Initialize(userName, deckInfo);
        }

        if (msg.DuelType == DuelType.SpecialMission)
        {
          // SubQuestUI opens only for SpecialMission stages; for every other type it stays hidden
          // from its own Awake.
          subQuestUI.Initialize(msg.StageDataBase.ID, msg.IsWin);
        }

        // This call follows InitializeResult because the bubble reads the card name from cardView;
        // the cast yields null for non-campaign parameters, and InitializeSpeechBubble lets those
        // through.
        InitializeSpeechBubble(msg.IsWin, msg.DuelScenePrarm as CampaignDuelSceneParameter, msg.StageDataBase);
      }
    }

    [Handler]
    private void Handler(CompletedTransition msg)
    {
      Debug.Log("### SceneTransition.CompletedTransition msg)");

      // isWin and duelType come from InitializeResult; if the transition finishes before the
      // result message is handled they are still false and null, and nothing plays.
      if (isWin)
      {
        if (duelType == "PVP")
        {
          this.ShowPvpUIVictoryEffect();
        }
        else if (duelType == "PVE")
        {
          this.ShowPveUIVictoryEffect();
        }
      }
    }

    #region 초기화 관련
    private void InitializeBackground(StageDataBase stageDataBase)
    {
      // With stage data, the sprite is looked up by the stage's BattlefieldImage name, and if no
      // entry matches the previous sprite stays. Without stage data, the first entry of the
      // background list is used.
      if (stageDataBase != null)
      {
        var textureData = battlefieldBackground.Data.Find(tData => tData.name == stageDataBase.BattlefieldImage);
        if (textureData != null)
        {
          this.background.sprite = BundleResources.Load<Sprite>(textureData.backgroundPath);
        }
      }
      else
      {
        this.background.sprite = BundleResources.Load<Sprite>(battlefieldBackground.Data[0].backgroundPath);
      }
    }

    private void InitializeTitle(bool isWin, DuelType duelType, StageDataBase stageDataBase)
    {
      // BlitzPVE is not listed, so it falls to the default branch, which uses the same PVP title
      // key.
      switch (duelType)
      {
        case DuelType.RandomPVP:
        case DuelType.FriendPVP:
        case DuelType.RankingPVP:
        case DuelType.PVE:
        case DuelType.ServerPVE:
        case DuelType.Challenge:
        case DuelType.RankingPVE:
        case DuelType.BlitzPVP:
        case DuelType.LabArena:
          titleText.SetTextTranslator("Text/DuelResult/DuelResultPage/TitleText/PVP");
          break;
        case DuelType.SpecialMission:
          var difficulty = SpecialMissionDataManager.GetStageDifficultyByID(stageDataBase.ID);
          // Only Hard stages get a difficulty word in the title; any other difficulty passes an
          // empty string.
          var difficultyText = difficulty != StageDifficulty.Hard ? string.Empty : LocalizationDataRepository.TranslateText($"Text/Difficulty/{difficulty.ToString()}");
          // The stage code is chapter, a dash, then order; chapter 2 with order 3 gives "2-3".
          var specialMissionStageCode = SpecialMissionDataManager.GetChapterNumberByID(stageDataBase.ID) + "-" + SpecialMissionDataManager.GetStageOrderByID(stageDataBase.ID);
          titleText.SetTextTranslator("Text/DuelResult/DuelResultWinPage/TitleText/SpecialMission", specialMissionStageCode, difficultyText);
          break;
        case DuelType.CampaignStage:
          var stringBuilder = new StringBuilder();
          stringBuilder.Append(CampaignStageDataManager.GetChapterNumByStageID(stageDataBase.ID));
          stringBuilder.Append("-");
          stringBuilder.Append(stageDataBase.Number);

          titleText.SetTextTranslator("Text/DuelResult/DuelResultWinPage/TitleText/CampaignStage", stringBuilder.ToString());
          break;
        case DuelType.OriginalStory:
          // The explicit cast throws if the stage data for an OriginalStory duel is not an
          // EventModeStageData.
          var eventModeStageData = (EventModeStageData) stageDataBase;
          titleText.SetTextTranslator(eventModeStageData.TitleKey);
          break;
        case DuelType.Trial:
          titleText.SetTextTranslator("Text/DuelResult/DuelResultWinPage/TitleText/Operation", stageDataBase.Number);
          break;
        case DuelType.Infinity:
          string textId = "Text/_workbench_designer1/HordeModeResultPopup/NotchSupport/HordeModeResultPopup/Frame/StageText/BC7BAD40";
          int stageNumber = stageDataBase.Number;
          // A loss shows one stage lower: losing on stage 5 shows 4, while losing on stage 1 still
          // shows 1.
          if (stageNumber > 1 && !isWin)
              stageNumber--;

          titleText.SetTextTranslator(textId, stageNumber);
          break;
        default:
          titleText.SetTextTranslator("Text/DuelResult/DuelResultPage/TitleText/PVP");
          break;
      }
    }

    private void InitializeResult(bool isWin, DuelType duelType, string myLeader, StageDataBase stageData)
    {
      // The leader name is resolved through CardDataRepository into cardView, then
      // InitializeCardView hides every part of the card except the character art.
      this.cardView.Set(CardDataRepository.GetCardData(myLeader));
      InitializeCardView(this.cardView.gameObject);

      // 결투 좌측 정보
      this.uiEffect.UseGrayscale = !isWin;

      // 승패 여부에 따른 우측 텍스트
      switch (duelType)
      {
        // All PVP types plus PVE, ServerPVE, Challenge, RankingPVE and BlitzPVE share the PVP
        // win/lose layout and the PVP victory effect.
        case DuelType.RandomPVP:
        case DuelType.FriendPVP:
        case DuelType.RankingPVP:
        case DuelType.PVE:
        case DuelType.ServerPVE:
        case DuelType.Challenge:
        case DuelType.RankingPVE:
        case DuelType.BlitzPVE:
        case DuelType.BlitzPVP:
        case DuelType.LabArena:
          var pvpResultName = isWin ? "PVP_Win" : "PVP_Lose";
          this.resultSelector.Set(pvpResultName);

          this.isWin = isWin;
          this.duelType = "PVP";
          break;
        case DuelType.SpecialMission:
        case DuelType.CampaignStage:
        case DuelType.OriginalStory:
        case DuelType.Trial:
          // Story-like modes show PVE_Win or PVE_Lose; only the win branch records state, so a
          // loss plays no effect.
          if (isWin)
          {
            var pveResultName = "PVE_Win";
            this.resultSelector.Set(pveResultName);

            this.isWin = isWin;
            this.duelType = "PVE";
          }
          else
          {
            var pveResultName = "PVE_Lose";
            this.resultSelector.Set(pveResultName);
          }
          break;
        case DuelType.Infinity:
          List<int> listFirstStageIDs = InfinityModeDataRepository.GetFirstStageIDs();
          // 현재 스테이지가 첫번째 스테이지이고, 패배한 경우는 패배연출이다.
          bool isFirstStage = listFirstStageIDs.Contains(stageData.ID);
          // Any infinity result other than a first-stage loss uses the win layout without
          // grayscale, overriding the grayscale set above. isWin is still copied, so a loss on a
          // later stage shows the win layout but plays no effect.
          if (isFirstStage && !isWin)
          {
            var pveResultName = "PVE_Lose";
            this.resultSelector.Set(pveResultName);
            this.uiEffect.UseGrayscale = true;
          }
          else
          {
            var pveResultName = "PVE_Win";
            this.resultSelector.Set(pveResultName);
            this.uiEffect.UseGrayscale = false;

            this.isWin = isWin;
            this.duelType = "PVE";
          }
          break;
      }
    }

    private void InitializeButton(bool isWin, DuelType duelType, StageDataBase stageDataBase,bool isDisableGoToMenuButton)
    {
      // The flag hides the go-to-menu button when true; every caller in this class passes false.
      this.goToMenuButton.SetActive(!isDisableGoToMenuButton);

      switch (duelType)
      {
        case DuelType.FriendPVP:
          this.nextStageButton.SetActive(false);
          this.nextDuelButton.SetActive(false);
          this.restartButton.SetActive(false);
          break;
        case DuelType.RandomPVP:
        case DuelType.RankingPVP:
        case DuelType.PVE:
        case DuelType.ServerPVE:
        case DuelType.RankingPVE:
        case DuelType.BlitzPVP:
        case DuelType.LabArena:
          this.nextStageButton.SetActive(false);
          this.nextDuelButton.SetActive(true);
          this.restartButton.SetActive(false);
          break;
        case DuelType.SpecialMission:
        case DuelType.CampaignStage:
        case DuelType.OriginalStory:
        case DuelType.Trial:
          // Next-stage needs a win on a stage that is not the last; restart appears only after a
          // loss.
          var isLastStageID = IsLastStageID(duelType, stageDataBase.ID);
          this.nextStageButton.SetActive(isWin && !isLastStageID);
          this.nextDuelButton.SetActive(false);
          this.restartButton.SetActive(!isWin);

          // Finishing the last Trial stage, whether won or lost, dispatches an update that
          // switches off the Challenge indicator.
          if (isLastStageID && duelType == DuelType.Trial)
          {
            new ReddotMessage.UpdateIndicatorMessage
            {
              Type = IndicatorData.Challenge,
              IsIndicate = false
            }.Dispatch();
          }

          break;
        case DuelType.Infinity:
          this.nextDuelButton.SetActive(false);
          this.nextStageButton.SetActive(false);
          this.restartButton.SetActive(false);
          break;
        case DuelType.Challenge:
          this.nextStageButton.SetActive(false);
          this.restartButton.SetActive(false);

          // Next-duel visibility follows the result of the ChallengeModule.Playable query.
          this.nextDuelButton.SetActive(new ChallengeModule.Playable().Query());
          break;

        default:
          this.nextStageButton.SetActive(false);
          this.nextDuelButton.SetActive(false);
          this.restartButton.SetActive(false);
          break;
      }

      // 버튼 Layout 변경 forceupdate
      this.buttonGroup.enabled = false;
      this.buttonGroup.enabled = true;

      // The buttons stay disabled until the ExitPlayReward handler sets Interactable back to true.
      Interactable = false;
    }

    // CARD_Detail과 하위의 다른 종류의 card 관련 효과 및 프레이머 숨김 처리
    private void InitializeCardView(GameObject target)
    {
      // GetComponentsInChildren without arguments returns only active objects, so ones that are
      // already inactive are not visited and stay inactive.
      var components = target.GetComponentsInChildren<Transform>();

      // Names are matched exactly, and any object in the card hierarchy not named one of the four
      // listed is deactivated, including objects nested under the kept ones.
      foreach (var component in components)
      {
        switch (component.name)
        {
          case "CARD_Detail":
          case "Groups":
          case "CharacterGroup":
          case "Character":
            component.SetActive(true);
            break;
          default:
            component.SetActive(false);
            break;
        }
      }
    }

    /// <summary>
    /// 해당 스테이지가 마지막 스테이지인지 체크
    /// </summary>
    private bool IsLastStageID(DuelType duelType, int stageID)
    {
      switch (duelType)
      {
        case DuelType.SpecialMission:
          // A SpecialMission stage counts as last when the chapter holding stageID + 1 is not
          // unlocked for this difficulty, or when stageID equals that difficulty's last stage ID.
          var difficulty = SpecialMissionDataManager.GetStageDifficultyByID(stageID);
          var nextFirstStageID = stageID + 1;

          var nextFirstStageDurtyChapterNumber = SpecialMissionDataManager.GetChapterNumberByID(nextFirstStageID);
          var isUnlockSpecialMission = IsUnlockSpecialMission(nextFirstStageDurtyChapterNumber, difficulty);
          if (!isUnlockSpecialMission)
            return true;

          return stageID == SpecialMissionDataManager.GetLastStageID(difficulty);
        case DuelType.CampaignStage:
          return stageID == CampaignStageDataManager.GetLastStageID();
        case DuelType.Trial:
          return stageID == OperationDataManager.GetLastStageID();
        case DuelType.OriginalStory:
          var originalStoryData = EventModeDataRepository.GetStageData(stageID);
          // OriginalStory compares against the last stage of the stage's own group, so each group
          // ends separately.
          return originalStoryData.ID == EventModeDataRepository.GetLastStageId(originalStoryData.StageGroupId);
        case DuelType.Infinity: return InfinityModeDataRepository.IsLastStage(stageID);
      }

      // Types not listed, such as every PVP type, are never treated as last.
      return false;
    }

    /// <summary>
    /// 해당 스페셜 미션을 할수 있는지 여부 체크.
    /// </summary>
    /// <returns>The unlock special mission.</returns>
    /// <param name="chapterNumber">Chapter number.</param>
    /// <param name="difficulty">Difficulty.</param>
    private bool IsUnlockSpecialMission(int chapterNumber, StageDifficulty difficulty)
    {
      // 클리어한 범위내 체크
      var maxFinishedQuery = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.SpecialMission, difficulty);
      // If the query succeeds and the chapter is at or below the highest finished one, the chapter
      // counts as open without checking progress.
      if (maxFinishedQuery.Query())
      {
        var maxFinishedQueryChapterNumber = SpecialMissionDataManager.GetChapterNumberByID(maxFinishedQuery.LastID);
        if (chapterNumber <= maxFinishedQueryChapterNumber)
        {
          // 플레이한 최고 단계의 챕터보다 낮은 챕터로 입장하는경우는 오픈
          return true;
        }
      }

      // 실제 해금 조건 체크 (노멀의 경우 1챕터가 하드의 경우 2챕터가 시작점, IsWillAvailableProgress 에서 그렇게 주고 있음).
      string progressKey;
      // Chapter 1 or lower uses the bare key: normal chapter 1 checks "SpecialMission", and hard
      // chapter 3 checks "SpecialMissionHard3".
      if (difficulty == StageDifficulty.Normal)
        progressKey = $"SpecialMission{(chapterNumber <= 1 ? string.Empty : chapterNumber.ToString())}";
      else
      {
        // 하드의 첫 챕터는 노멀마지막 단계까지 플레이해야 플레이할수 있는데 이를 체크하기위해 여기서는 체크하지 않는다.
        progressKey = $"SpecialMissionHard{(chapterNumber <= 1 ? string.Empty : chapterNumber.ToString())}";
      }
      var isAvailableProgressQuery = new UnlockMessage.IsWillAvailableProgressQuery(progressKey);
      bool isOpend = false;
      // Only a successful query reporting not available returns false; a failed query counts as
      // open.
      if (isAvailableProgressQuery.Query())
      {
        if (isAvailableProgressQuery.IsAvailable)
          isOpend = true;
      }
      else
      {
        // 디폴트 오픈 처리..
        isOpend = true;
      }

      return isOpend;
    }

    private void InitializeSpeechBubble(bool isWin, CampaignDuelSceneParameter duelSceneParameter, StageDataBase stageData)
    {
      // By C# precedence this reads as (campaign parameter present and already cleared) or no
      // stage data, so non-campaign duels and first-time campaign clears go on to the bubble.
      if (duelSceneParameter != null && !duelSceneParameter.NeverClearedBefore || stageData == null)
        return;

      string speech = null;
      // A speech key is required for any bubble; when its translation is empty, the raw WinSpeech
      // or LoseSpeech text is used instead, and if that is null no bubble appears.
      if (isWin && !stageData.WinSpeechKey.IsNullOrEmpty())
      {
        speech = LocalizationDataRepository.TranslateText(stageData.WinSpeechKey);
        if (speech.IsNullOrEmpty())
          speech = stageData.WinSpeech;
      }
      else if (!isWin && !stageData.LoseSpeechKey.IsNullOrEmpty())
      {
        speech = LocalizationDataRepository.TranslateText(stageData.LoseSpeechKey);
        if (speech.IsNullOrEmpty())
          speech = stageData.LoseSpeech;
      }

      if (speech != null)
      {
        // The bubble goes on the nearest parent Canvas, anchored to the card view and labelled
        // with the leader card's name.
        var defaultCanvas = gameObject.GetComponentInParent<Canvas>();
        var cardName = cardView.GetCardInfo().CardName;
        Cutscene.SpeechBubble.PopInstant(defaultCanvas, cardView.ViewType, cardName, speech, cardView.transform);
      }
    }
    #endregion

    #region 게임 End 연출
    /// <summary>
    /// Odin's Button attribute exposes these three methods as inspector buttons, usable only in
    /// play mode.
    /// </summary>
    [Button(ButtonSizes.Large)]
    [DisableInEditorMode]
    private void ResetUIVictoryEffect()
    {
      this.fx_UIVictory_Front.SetActive(false);
      this.fx_UIVictory_Mid_pve.SetActive(false);
      this.fx_UIVictory_Back_pve.SetActive(false);
      this.fx_UIVictory_Mid_pvp.SetActive(false);
      this.fx_UIVictory_Back_pvp.SetActive(false);
    }

    [Button(ButtonSizes.Large)]
    [DisableInEditorMode]
    private void ShowPveUIVictoryEffect()
    {
      Chore.Execute(DelayedPlayPveUIVictoryEffect);
    }

    [Button(ButtonSizes.Large)]
    [DisableInEditorMode]
    private void ShowPvpUIVictoryEffect()
    {
      Chore.Execute(DelayedPlayPvpUIVictoryEffect);
    }

    /// <summary>
    /// Waits 0.4 seconds, then activates and plays the shared front effect plus the PVE mid and
    /// back layers.
    /// </summary>
    private IEnumerator DelayedPlayPveUIVictoryEffect()
    {
      yield return WaitFor.Seconds(0.4f);

      this.fx_UIVictory_Front.SetActive(true);
      this.fx_UIVictory_Mid_pve.SetActive(true);
      this.fx_UIVictory_Back_pve.SetActive(true);

      this.fx_UIVictory_Front.Play();
      this.fx_UIVictory_Mid_pve.Play();
      this.fx_UIVictory_Back_pve.Play();
    }

    /// <summary>
    /// Same sequence with the PVP mid and back layers; the front effect is shared by both modes.
    /// </summary>
    private IEnumerator DelayedPlayPvpUIVictoryEffect()
    {
      yield return WaitFor.Seconds(0.4f);

      this.fx_UIVictory_Front.SetActive(true);
      this.fx_UIVictory_Mid_pvp.SetActive(true);
      this.fx_UIVictory_Back_pvp.SetActive(true);

      this.fx_UIVictory_Front.Play();
      this.fx_UIVictory_Mid_pvp.Play();
      this.fx_UIVictory_Back_pvp.Play();
    }
    #endregion
  }
}
