/*
 * Two duel-scene presentation modules. ScoreboardController shows a score panel; the score and
 * text keys it reads are stored on the scene parameter, and the score is looked up in the duel's
 * ScoreCounterHolder. ObjectiveController drives the mission objective board, the turn indicators,
 * the danger-detection briefing board and the sub-objective list in response to presentation
 * messages. It keeps the last SetObjectiveControllerMessage of each type, so that a language
 * change can retranslate and redispatch them. For several duel types, incoming messages are also
 * copied onto the scene parameter, and OnRegistered reads the bound scene-object fields, so they
 * must already be set when it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using EvtaRel;
using ClientMV.Localization;
using Localization = ClientMV.Localization;
using EvtaRel.Duel.Score;

using ClientMV.DuelScene;
using DB = ClientMV.Data.DB;
using Duel = EvtaRel.Duel.Duel;
using DuelFlag = EvtaRel.Duel.DuelFlag;
using DuelType = EvtaRel.Duel.DuelType;
using Sound = ClientMV.Sound;
using TextTranslator = ClientMV.Localization.TextTranslator;
using Presentation = ClientMV.Presentation;
using UI = ClientMV.UI;
using Time = UnityEngine.Time;

namespace ClientMV
{
    /// <summary>
    /// Shows or hides MissionAdditionalInfoBoard. The score comes from ScoreCounterHolder, looked
    /// up by the key stored in DuelSceneParameter.ScoreboardScoreKey, and the caption comes from
    /// ScoreboardTextKey.
    /// </summary>
    public class ScoreboardController : Module
    {
        #region Fields
        [Injection]
        DuelSceneMainModule duelSceneModule;

        /// <summary>
        /// Read through the current Duel on every access, so the result can be null; every caller
        /// checks it before use.
        /// </summary>
        ScoreCounterHolder ScoreCounterHolder
        {
            get
            {
                return duelSceneModule.Duel.ScoreCounterHolder;
            }
        }

        /// <summary>
        /// Bound to the same scene object as scoreUpdater: this selector switches between Show and
        /// Hide, while the updater animates the number.
        /// </summary>
        [SceneObject("Front UI Layer/MissionAdditionalInfoBoard")]
        UI.StateSelector.StateSelector_V3 scoreboard;

        [SceneObject("Front UI Layer/MissionAdditionalInfoBoard")]
        ValueTextUpdater scoreUpdater;

        [SceneObject("Front UI Layer/MissionAdditionalInfoBoard/Info/TextDescription")]
        Text descriptionText;


        /// <summary>
        /// Makes the first UpdateScoreboard call after registration schedule a shot even when the
        /// holder reports no change.
        /// </summary>
        bool isInitialized;
        #endregion

        #region Methods
        public override void OnRegistered()
        {
            this.scoreboard.Set("Hide");
            // Resetting the flag means the next UpdateScoreboard always schedules a shot.
            this.isInitialized = false;
        }

        /// <summary>
        /// Does not touch the UI directly; it queues an UpdateScoreboardShot on the presentation
        /// scheduler, and only when the counter holder reports a change or nothing has been shown
        /// yet.
        /// </summary>
        public void UpdateScoreboard()
        {
            if (ScoreCounterHolder == null)
                return;

            // 빈번한 업데이트가 일어나지 않도록...
            if (!ScoreCounterHolder.IsChanged && this.isInitialized)
                return;

            Presentation.Scheduler.Add(new ClientMV.DuelScene.UpdateScoreboardShot());

            // Clearing IsChanged after queuing means later calls are skipped until the holder
            // marks itself changed again.
            ScoreCounterHolder.IsChanged = false;
            this.isInitialized = true;
        }

        #region Handlers
        /// <summary>
        /// A show message stores the new keys and a hide message clears them; in the hide case
        /// GetScore then fails and UpdateValues hides the board.
        /// </summary>
        [Handler]
        void OnHandle(Presentation.SetScoreboardMessage msg)
        {
            if (msg.IsShow)
            {
                SetScoreboardKeys(msg.ScoreKey, msg.TextKey);
            }
            else
            {
                ResetScoreboardKeys();
            }

            // Resetting the counter to zero makes the following UpdateValue count up from 0
            // instead of from the previous score.
            scoreUpdater.InitValue(0);
            UpdateValues();
        }

        [Handler]
        void OnHandle(Presentation.UpdateScoreboardMessage msg)
        {
            UpdateValues();
        }
        #endregion

        /// <summary>
        /// Hides the board when no score can be read; otherwise it animates to the score, refreshes
        /// the caption and switches to Show.
        /// </summary>
        void UpdateValues()
        {
            int score;
            bool result = GetScore(out score);
            if (result == false)
            {
                this.scoreboard.Set("Hide");
                return;
            }

            scoreUpdater.UpdateValue(score, Sound.UISound.MoneyCount);
            // The caption key is read from the scene parameter, so it reflects the last
            // SetScoreboardMessage rather than anything this message carries.
            descriptionText.text = DB.LocalizationDataRepository.TranslateText(duelSceneModule.DuelSceneParameter.ScoreboardTextKey);
            this.scoreboard.Set("Show");
        }

        void SetScoreboardKeys(string scoreKey, string textKey)
        {
            duelSceneModule.DuelSceneParameter.ScoreboardScoreKey = scoreKey;
            duelSceneModule.DuelSceneParameter.ScoreboardTextKey = textKey;
        }

        void ResetScoreboardKeys()
        {
            SetScoreboardKeys(null, null);
        }

        /// <summary>
        /// Returns false, with score left at int.MinValue, when there is no holder or the score key
        /// is null or empty; otherwise it returns whatever the holder's lookup reports.
        /// </summary>
        bool GetScore(out int score)
        {
            score = int.MinValue;
            if (ScoreCounterHolder == null)
                return false;

            var key = duelSceneModule.DuelSceneParameter.ScoreboardScoreKey;
            if (key.IsNullOrEmpty())
                return false;

            return ScoreCounterHolder.GetScore(key, out score);
        }
        #endregion
    }

    /// <summary>
    /// Controls the mission objective board. Title and description texts are found by name under
    /// the selector, the turn HUD follows the duel's turn side, and a separate danger-detection
    /// board shows briefing text.
    /// </summary>
    public class ObjectiveController : Module
    {
        #region Types
        /// <summary>
        /// Carries one result per sub-objective, matched to subObjectiveTextList by index in the
        /// handler below.
        /// </summary>
        public class SetSubObjectiveStatusMessage : Presentation.PresentationMessageBase
        {
            public SubObjectiveResult[] Results;
        }
        #endregion

        #region Fields
        #region Injections
        [Injection]
        DuelSceneMainModule duelSceneModule;
        #endregion

        #region Components
        [SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard")]
        UI.StateSelector.StateSelector_V3 selector;

        [SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard/Corner_TL/InfoGroup")]
        LayoutGroup layoutGroup;

        [SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard/Corner_TL/InfoGroup")]
        ContentSizeFitter fitter;
        [SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard/Corner_TL/InfoGroup/SpecialOps/Content")]
        GameObject specialOps;
        [SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard/Corner_TL/InfoGroup/SpecialOps/TitleBar/DifficultyGroup")]
        UI.StateSelector.StateSelector_V3 difficultySelector;

        [SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard/Corner_TL/InfoGroup/Challenge/Content/TextTitle")]
        Text challengeWinText;

        [SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard/Corner_TL/InfoGroup/OpponentTurnGroup")]
        GameObject opponentTurn;
        [SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard/Corner_RB/MyTurnGroup")]
        GameObject myTurn;

        [SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard/Corner_TL/InfoGroup/TurnInfo")]
        GameObject turnInfo;
        [SceneObject("Front Layers/Front UI Layer/MissionObjectiveBoard/Corner_TL/InfoGroup/TurnInfo/TextTurn")]
        TextTranslator turnText;

        [SceneObject("Front Layers/Front UI Layer/DangerDetectionBoard")]
        GameObject dangerDetectionBoard;
        [SceneObject("Front Layers/Front UI Layer/DangerDetectionBoard/Area/TextDescription")]
        Text briefText;

        /// <summary>
        /// Filled in OnRegistered with every Text under the selector whose name matches;
        /// SetTitleText and SetDescriptionText write to all of them.
        /// </summary>
        List<Text> titleTextList = new List<Text>();
        List<Text> descriptionTextList = new List<Text>();
        #endregion

        /// <summary>
        /// Hold the last values passed to SetTitleText and SetDescriptionText; the StageNumber and
        /// Mission cases check them to choose between the TitleAndDesc and TitleOnly states.
        /// </summary>
        string titleText;
        string descriptionText;
        /// <summary>
        /// Built by the ShowMissionMessage handler and shown as the description while a wave turn
        /// is in progress; it stays null until that message arrives.
        /// </summary>
        string waitingMissionText;
        /// <summary>
        /// Sub-objective rows under specialOps; their order from GetComponentsInChildren decides
        /// which result or sub-objective each row shows.
        /// </summary>
        List<Text> subObjectiveTextList = new List<Text>();

        /// <summary>
        /// Fixed at construction and used only in OnRegistered; the handlers read the type from the
        /// current Duel instead.
        /// </summary>
        readonly DuelType duelType;
        #endregion

        /// <summary>
        /// Holds the latest message per ObjectiveControllerType, overwritten on every new one, so
        /// OnChangeLanguage can replay them.
        /// </summary>
        Dictionary<ObjectiveControllerType, Presentation.SetObjectiveControllerMessage> lastSetObjectiveMsg = new Dictionary<ObjectiveControllerType, Presentation.SetObjectiveControllerMessage>();
        #region Methods
        public ObjectiveController(DuelType type)
        {
            this.duelType = type;
        }

        /// <summary>
        /// Collects the text lists, blanks the title and description, fills in the Challenge header
        /// when needed, and leaves the board hidden until a handler shows it.
        /// </summary>
        public override void OnRegistered()
        {
            // Two separate searches over the selector's children, each filtered by exact
            // GameObject name.
            titleTextList = selector.transform.FindChilds<Text>().FindAll(FindTitleText);
            descriptionTextList = selector.transform.FindChilds<Text>().FindAll(FindDescriptionText);
            subObjectiveTextList = specialOps.GetComponentsInChildren<Text>().ToList();

            this.SetTitleText(string.Empty);
            this.SetDescriptionText(string.Empty);

            switch (this.duelType)
            {
                case DuelType.Challenge:
                    this.InitChallenge();
                    break;
                default:
                    break;
            }

            this.selector.gameObject.SetActive(false);
        }

        static bool FindTitleText(Text text)
        {
            return text.name == "TextStageName";
        }

        static bool FindDescriptionText(Text text)
        {
            return text.name == "TextDescription";
        }

        public void Clear()
        {
            this.SetTitleText(string.Empty);
            this.SetDescriptionText(string.Empty);
            this.turnInfo.SetActive(false);
            this.myTurn.SetActive(false);
            this.opponentTurn.SetActive(false);
            this.selector.gameObject.SetActive(false);
        }

        public void HideObjectives()
        {
            this.selector.gameObject.SetActive(false);
        }

        public void ShowObjectives()
        {
            this.selector.gameObject.SetActive(true);
        }

        /// <summary>
        /// Records the message on a SpecialMission parameter, opens the board the first time a
        /// non-empty turn arrives, and swaps the description to the waiting-mission text.
        /// </summary>
        [Handler]
        void OnHandle(Presentation.SetWaveProgressMessage msg)
        {
            if (this.duelSceneModule.Duel.DuelType == DuelType.SpecialMission)
            {
                var param = this.duelSceneModule.DuelSceneParameter as SpecialMissionDuelSceneParameter;
                if (param != null)
                {
                    param.SetWaveProgressMessage = msg;
                }
            }

            // Only acts while the board is inactive, so repeated wave messages do not re-run the
            // Show state.
            if (msg.Turn.IsNullOrEmpty() == false && this.selector.gameObject.activeSelf == false)
            {
                this.selector.gameObject.SetActive(true);
                this.selector.Set(nameof(UI.StateSelector.StateSelector_V3.Status.Show));
                // The danger board is reopened only if an earlier briefing left text in it.
                if (briefText.text.IsNullOrEmpty() == false)
                {
                    dangerDetectionBoard.SetActive(true);
                }
            }

            // An empty or null turn formats the turn label with an empty string.
            this.turnText.SetStringFormatArgs(new object[] { msg.Turn.IsNullOrEmpty() == false ? msg.Turn : string.Empty });
            this.turnText.ApplyTranslate();

            // Before any ShowMissionMessage has arrived, waitingMissionText is still null and that
            // null is passed on.
            SetDescriptionText(msg.Turn.IsNullOrEmpty() == false ? waitingMissionText : string.Empty);
        }

        [Handler]
        void OnHandle(Presentation.ShowMissionMessage msg)
        {
            if (this.duelSceneModule.Duel.DuelType == DuelType.SpecialMission)
            {
                var param = this.duelSceneModule.DuelSceneParameter as SpecialMissionDuelSceneParameter;
                if (param != null)
                {
                    param.ShowMissionMessage = msg;
                }
            }
            // For example, StageNumberText "3" and MissionText "Defeat" give "3 / Defeat".
            waitingMissionText = msg.StageNumberText + " / " + msg.MissionText;
        }

        /// <summary>
        /// Mirrors the wave handler's show path without checking whether the board is already
        /// active.
        /// </summary>
        [Handler]
        void OnHandle(DuelScene.BattlefieldModule.ShowCharactersMessage msg)
        {
            this.selector.gameObject.SetActive(true);
            this.selector.Set(nameof(UI.StateSelector.StateSelector_V3.Status.Show));
            if (briefText.text.IsNullOrEmpty() == false)
            {
                dangerDetectionBoard.SetActive(true);
            }
        }

        [Handler]
        void OnHandle(DuelScene.BattlefieldModule.HideCharactersExceptMessage msg)
        {
            this.selector.gameObject.SetActive(false);
            dangerDetectionBoard.SetActive(false);
        }

        /// <summary>
        /// A start message shows the board with the translated briefing key and an end message
        /// hides it; both are then recorded on a SpecialMission parameter.
        /// </summary>
        [Handler]
        void OnHandle(Presentation.BriefingMissionInfoMessage msg)
        {
            if (msg.IsStart)
            {
                this.dangerDetectionBoard.SetActive(true);
                briefText.CheckDefaultFont().text = DB.LocalizationDataRepository.TranslateText(msg.BriefingKey);
            }
            else
            {
                this.dangerDetectionBoard.SetActive(false);
            }

			if (this.duelSceneModule.Duel.DuelType == DuelType.SpecialMission)
			{
				var param = this.duelSceneModule.DuelSceneParameter as SpecialMissionDuelSceneParameter;
				if (param != null)
				{
					param.BriefingMessage = msg;
				}
			}
		}

        [Handler]
        void OnHandle(Presentation.ShowFinalBlowMessage msg)
        {
            this.selector.gameObject.SetActive(false);
            this.dangerDetectionBoard.SetActive(false);
        }

        /// <summary>
        /// Coroutine handler. It records the message, copies it onto the scene parameter for five
        /// duel types, updates the part of the board selected by msg.Type, and then refreshes the
        /// layout.
        /// </summary>
        [Handler]
        IEnumerator OnHandle(Presentation.SetObjectiveControllerMessage msg)
        {
            // Stored before any branching, so OnChangeLanguage can replay even types that this
            // switch ignores.
            lastSetObjectiveMsg[msg.Type] = msg;

            // A null Text is treated as empty, so the Mission and Brief cases never write null
            // into their text components.
            string translateText = msg.Text ?? string.Empty;

            if (this.duelSceneModule.Duel.DuelType == DuelType.SpecialMission ||
                this.duelSceneModule.Duel.DuelType == DuelType.CampaignStage ||
                this.duelSceneModule.Duel.DuelType == DuelType.OriginalStory ||
                this.duelSceneModule.Duel.DuelType == DuelType.Trial ||
                this.duelSceneModule.Duel.DuelType == DuelType.Infinity)
            {
                DuelScene.DuelSceneParameter param = this.duelSceneModule.DuelSceneParameter;
                if (param != null)
                {
                    param.AddObjectiveControllerMessage(msg);
                }
            }
			
            // UI 형태가 특별하게 표현 되어야 할 때의 케이스 할당
            switch (msg.Type)
            {
                case ObjectiveControllerType.Turn:
                    // 턴 표시 여부를 감춘다.
                    if (this.duelSceneModule.Duel.HasFlag(DuelFlag.DisableTurnHud))
                    {
                        this.selector.gameObject.SetActive(false);
                        this.turnInfo.SetActive(false);
                        this.myTurn.SetActive(false);
                        this.opponentTurn.SetActive(false);
                    }
                    else
                    {
                        int turn = this.duelSceneModule.Duel.Turn;

                        if (this.duelSceneModule.Duel.DuelType == DuelType.Infinity)
                        {
                            // Infinity mode passes two numbers; for example, turn 3 with
                            // InfinityTotalTurn 10 gives the arguments 3 and 13.
                            this.turnText.SetTextTranslator("Text/DuelScene/MissionObjective/InfinityModeTurn", turn, this.duelSceneModule.Duel.InfinityTotalTurn + turn);
                        }
                        else
                        {
                            this.turnText.SetStringFormatArgs(new object[] { turn });
                        }
                        this.turnText.ApplyTranslate();
                        // Unlike the disabled branch, visibility here follows msg.IsShow.
                        this.selector.gameObject.SetActive(msg.IsShow);
                        this.turnInfo.SetActive(msg.IsShow);

                        // If TurnSide matches neither player number, the side indicators and the
                        // selector state are left as they were.
                        if (this.duelSceneModule.Duel.HasFlag(DuelFlag.DisableTurnSide))
                        {
                            this.myTurn.SetActive(false);
                            this.opponentTurn.SetActive(false);
                        }
                        else if (this.duelSceneModule.Duel.TurnSide == this.duelSceneModule.MyPlayerNo)
                        {
                            this.myTurn.SetActive(true);
                            this.opponentTurn.SetActive(false);
                            this.selector.Set(nameof(UI.StateSelector.StateSelector_V3.Status.MyTurn));
                        }
                        else if (this.duelSceneModule.Duel.TurnSide == this.duelSceneModule.OpponentPlayerNo)
                        {
                            this.myTurn.SetActive(false);
                            this.opponentTurn.SetActive(true);
                            this.selector.Set(nameof(UI.StateSelector.StateSelector_V3.Status.OpponentTurn));
                        }
                    }

                    // Any side other than MyPlayerNo is logged as OpponentTurn, including when the
                    // turn HUD is disabled.
                    UnityEngine.Debug.Log("ObjectiveControllerType.Turn: " + ((this.duelSceneModule.Duel.TurnSide != this.duelSceneModule.MyPlayerNo) ?
                            "OpponentTurn" : "MyTurn"));
                    break;

                // The description is stored even when the message hides the board; TitleAndDesc is
                // chosen only when the board is shown and a title already exists.
                case ObjectiveControllerType.Mission:

                    this.selector.gameObject.SetActive(msg.IsShow);
                    this.SetDescriptionText(translateText);
                    if (msg.IsShow && this.titleText.IsNullOrEmpty() == false)
                    {
                        this.selector.Set("TitleAndDesc");
                    }
                    else
                    {
                        this.selector.Set("TitleOnly");
                    }

                    UnityEngine.Debug.Log("ObjectiveControllerType.Mission -------------------" + msg.IsShow);
                    break;

                case ObjectiveControllerType.Brief:

                    dangerDetectionBoard.SetActive(msg.IsShow);
                    // The briefing text is replaced even on a hide message, so a later show reuses
                    // whatever text was last written.
                    briefText.CheckDefaultFont().text = translateText;

                    UnityEngine.Debug.Log("ObjectiveControllerType.Brief -------------------");
                    break;

                case ObjectiveControllerType.StageNumber:

                    UnityEngine.Debug.Log("ObjectiveControllerType.StageNumber -------------------" + msg.IsShow);

                    // A hide message for StageNumber changes nothing on screen.
                    if (msg.IsShow)
                    {
                        const string fmt = "Text/DuelTypeName/{0}";
                        // Builds a key such as "Text/DuelTypeName/CampaignStage"; if the
                        // translation comes back empty, "STAGE" is used instead, so msg.Text "5"
                        // would give "STAGE 5".
                        string key = string.Format(fmt, this.duelSceneModule.Duel.DuelType.ToString());
                        string duelTypeStr = DB.LocalizationDataRepository.TranslateText(key);
                        if (duelTypeStr.IsNullOrEmpty())
                        {
                            duelTypeStr = "STAGE";
                        }

                        this.SetTitleText(string.Format("{0} {1}", duelTypeStr, msg.Text));


                        // SpecialMission uses its own layout with a difficulty badge;
                        // OriginalStory and BlitzPVE replace the prefixed title with msg.Text
                        // alone.
                        switch (this.duelSceneModule.Duel.DuelType)
                        {
                            case DuelType.SpecialMission:
                                this.selector.Set("SpecialOps");
                                var d = DB.SpecialMissionDataManager.GetStageDifficultyByID(this.duelSceneModule.Duel.StageID);
                                // The difficulty value's ToString is used directly as the selector
                                // state name.
                                this.difficultySelector.Set(d.ToString());
                                this.SetupSubObjectives(((SpecialMissionDuelSceneParameter)this.duelSceneModule.DuelSceneParameter).SubObjectives);
                                break;

                            case DuelType.OriginalStory:
                                this.SetTitleText(msg.Text);
                                // Depends on descriptionText set by an earlier Mission message; if
                                // that has not arrived yet, the board shows TitleOnly.
                                this.selector.Set(this.descriptionText.IsNullOrEmpty() == false ? "TitleAndDesc" : "TitleOnly");
                                this.SetupSubObjectives(((EventModeDuelSceneParameter)this.duelSceneModule.DuelSceneParameter).SubObjectives);
                                break;

                            case DuelType.CampaignStage:
                                this.selector.Set(this.descriptionText.IsNullOrEmpty() == false ? "TitleAndDesc" : "TitleOnly");
                                break;

                            case DuelType.BlitzPVE:
                                this.SetTitleText(msg.Text);
                                this.selector.Set(this.descriptionText.IsNullOrEmpty() == false ? "TitleAndDesc" : "TitleOnly");
                                break;

                            default:
                                selector.Set("TitleOnly");
                                break;
                        }
                    }
                    break;
            }

            // The layout group and size fitter are turned off while texts change and turned back
            // on after the display wait plus one frame, so they lay the board out again with the
            // new content.
            layoutGroup.enabled = false;
            fitter.enabled = false;
            yield return WaitFor.OnDisplaying();
            yield return null;
            // Uses Unity's overloaded null check, which is also true for components destroyed
            // during the wait.
            if (layoutGroup != null && fitter != null)
            {
                layoutGroup.enabled = true;
                fitter.enabled = true;
            }
            yield break;
        }

        /// <summary>
        /// Stores the title and writes it into every matched title Text; CheckDefaultFont returns
        /// the Text, so the assignment can be chained.
        /// </summary>
        void SetTitleText(string title)
        {
            titleText = title;
            foreach (var text in titleTextList)
            {
                text.CheckDefaultFont().text = title;
            }
        }

        void SetDescriptionText(string desc)
        {
            descriptionText = desc;
            foreach (var text in descriptionTextList)
            {
                text.CheckDefaultFont().text = desc;
            }
        }

        /// <summary>
        /// Challenge header: the title uses the player's tier, the win line shows the win count,
        /// and the description lists the penalty modifiers for that win count.
        /// </summary>
        void InitChallenge()
        {
            const string rankKey = "Text/DuelResultScene/Root/Canvas/ResultUI/Window/Rewards_Arena/InfoGroup/OtherInfoGroup/TodaysRecordText/396E82D9";

            const string playerKey = "Text/ArenaPreparationScene/Root/PopupCanvas/NotchSupport/AreaPenaltyPopup/Frame/StatGroup/PlayerLeaderHpGroup/Text_PlayerLeaderHpTitle/9A74DA1C";
            const string opponentDefaultCardKey = "Text/ArenaPreparationScene/Root/PopupCanvas/NotchSupport/AreaPenaltyPopup/Frame/StatGroup/OpponentDefaultCardGroup/Text_OpponentDefaultCardTitle/51119A97";
            const string opponentCharacterStatKey = "Text/ArenaPreparationScene/Root/PopupCanvas/NotchSupport/AreaPenaltyPopup/Frame/StatGroup/OpponentCharacterStatGroup/Text_OpponentCharacterStatTitle/3DBBE739";

            this.selector.Set("Challenge");
            var challengeModule = GameSystem.FindModule<ChallengeModule>();

            // The "Challenge" fallback applies only when the translation returns null, not when it
            // returns an empty string.
            string title = DB.LocalizationDataRepository.TranslateText("Text/DuelTypeName/Challenge") ?? "Challenge";

            // Starts from the first tier entry and uses the player's own tier only when it is
            // non-empty and known to the repository.
            var tierData = DB.AdvancedArenaDataRepository.GetAllTierData().First();
            if (!challengeModule.MyTier.IsNullOrEmpty() && DB.AdvancedArenaDataRepository.ContainsTierData(challengeModule.MyTier))
            {
                tierData = DB.AdvancedArenaDataRepository.GetTierData(challengeModule.MyTier);
            }
            this.SetTitleText(title + " " + tierData.DisplayName);

            int winCount = challengeModule.GetWinCount();
            // Falls back to the last penalty entry when there is no entry for the exact win count.
            var data = DB.AdvancedArenaDataRepository.GetAllPenaltyData().Last();
            if (DB.AdvancedArenaDataRepository.ContainsPenaltyData(winCount))
            {
                data = DB.AdvancedArenaDataRepository.GetPenaltyData(winCount);
            }

            challengeWinText.CheckDefaultFont().text = DB.LocalizationDataRepository.TranslateText(rankKey) + " " + string.Format(
                DB.LocalizationDataRepository.TranslateText("Text/ArenaPreparationScene/Root/Canvas/NotchSupport/ArenaPreparationUI/DeckLayer/DeckContainer/MyRankGroup_V2/Text_MyRank/Text_RankNumber/ObliqueLine/Text_TierTitle/ObliqueLine/Text_RankRate/Text_WinRate/989F0267"),
                winCount);

            StringBuilder builder = new StringBuilder();
            // The leader HP is shown relative to 100: 80 gives -20 and shows "-20%" in red, and
            // 120 shows "+20%" in blue; exactly 100 gives 0 and takes the red branch.
            int playerHp = data.MyLeaderHp - 100;
            int opponentAtkHp = data.OpponentATKHP;
            int defaultResource = 1;
            DB.CommonConstants.TryGetValue("InitialResourceDefault", out defaultResource);
            // The opponent's starting resource is the penalty bonus plus the
            // InitialResourceDefault constant.
            int opponentResource = data.OpponentResource + defaultResource;
            builder.AppendLine(DB.LocalizationDataRepository.TranslateText(playerKey) + " " + ((playerHp <= 0) ? string.Format("<color=#cc2000>-{0}%</color>", -playerHp) : string.Format("<color=#0030ff>+{0}%</color>", playerHp)));
            builder.AppendLine(DB.LocalizationDataRepository.TranslateText(opponentDefaultCardKey) + " " + opponentResource.ToString());
            // Unlike the player line, zero here takes the blue branch, so an OpponentATKHP of 0
            // shows "+0%".
            builder.Append(DB.LocalizationDataRepository.TranslateText(opponentCharacterStatKey) + " " + ((opponentAtkHp < 0) ? string.Format("<color=#cc2000>-{0}%</color>", -opponentAtkHp) : string.Format("<color=#0030ff>+{0}%</color>", opponentAtkHp)));
            SetDescriptionText(builder.ToString());
        }

        /// <summary>
        /// Rows beyond the number of results are hidden, and results beyond the number of rows are
        /// ignored.
        /// </summary>
        [Handler]
        void OnHandle(SetSubObjectiveStatusMessage msg)
        {
            int count = Math.Min(this.subObjectiveTextList.Count, msg.Results.Length);
            for (int i = 0; i < count; ++i)
            {
                this.subObjectiveTextList[i].SetActive(true);
                this.SetSubObjectiveStatus(this.subObjectiveTextList[i].GetComponent<UI.StateSelector.StateSelector_V3>(), msg.Results[i]);
            }
            for (int i = count; i < subObjectiveTextList.Count; ++i)
            {
                this.subObjectiveTextList[i].SetActive(false);
            }
        }
        /// <summary>
        /// An empty array returns early and leaves every row as it was, including its visibility;
        /// otherwise each row gets a status and its sub-objective text, and unused rows are hidden.
        /// </summary>
        void SetupSubObjectives(SubObjectiveBase[] subObjectives)
        {
            if (subObjectives.Length == 0)
                return;

            int count = Math.Min(this.subObjectiveTextList.Count, subObjectives.Length);
            for (int i = 0; i < count; ++i)
            {
                this.SetSubObjectiveStatus(this.subObjectiveTextList[i].GetComponent<UI.StateSelector.StateSelector_V3>(), subObjectives[i].Result);
                var subObjectiveData = DB.SubObjectiveDataRepository.Get(subObjectives[i].SubObjectiveID);
                this.subObjectiveTextList[i].GetComponent<Text>().CheckDefaultFont().text = subObjectiveData.GetText();
            }
            for (int i = count; i < subObjectiveTextList.Count; ++i)
            {
                this.subObjectiveTextList[i].SetActive(false);
            }
        }

        /// <summary>
        /// Maps Success to "Success" and Failure to "Fail"; any other result gives "Normal".
        /// </summary>
        void SetSubObjectiveStatus(UI.StateSelector.StateSelector_V3 selector, SubObjectiveResult result)
        {
            if (result == SubObjectiveResult.Success)
            {
                selector.Set("Success");
            }
            else if (result == SubObjectiveResult.Failure)
            {
                selector.Set("Fail");
            }
            else
            {
                selector.Set("Normal");
            }
        }

        /// <summary>
        /// Retranslates every stored message from its TextKey and dispatches it again, which runs
        /// the SetObjectiveControllerMessage handler and stores it once more.
        /// </summary>
        [Handler]
        void OnChangeLanguage(Localization.ChangeLanguageMessage changeLang)
        {
            if ((lastSetObjectiveMsg != null))
            {
                // Replay order follows the enum's declared order, not the order in which the
                // messages first arrived.
                foreach (ObjectiveControllerType type in Enum.GetValues(typeof(ObjectiveControllerType)))
                {
                    if (lastSetObjectiveMsg.ContainsKey(type))
                    {
                        Presentation.SetObjectiveControllerMessage msg = lastSetObjectiveMsg[type];

                        // The stored message object is changed in place before it is redispatched.
                        msg.Text = DB.LocalizationDataRepository.TranslateText(msg.TextKey);
                        msg.Dispatch();
                    }
                }
            }
        }
        #endregion
    }
}
