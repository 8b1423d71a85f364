/*
 * Loads a table of unlock entries and checks each entry against the player's level, highest
 * finished stage and sub-quest clear counts. An entry that passes is marked for good in saved
 * preferences under "Unlock:" plus its table key. Handlers answer availability queries for a
 * feature by reading the saved flag of its "_Enable" entry, and show or hide objects by the flag
 * of its "_Show" entry. UpdateUnlockData sets these flags, raises indicator and change
 * notifications, and returns the entries that passed in that pass. The stage-clear and level-up
 * handlers turn those entries into dialog or message text, and level-up entries without a level
 * condition wait in a list for the next stage clear.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using ClientMV.Data;
using ClientMV.Sound;
using ClientMV.UI;
using ClientMV.UI.Modal;
using ClientMV.Worldmap;
using ClientMV.Localization;
using ZenviRen.Data;
using Melvezo;
using ClientMV;
using Newtonsoft.Json;

namespace ClientMV.Unlock
{
    using static ClientMV.Data.DB;

    /// <summary>
    /// 기능별 언락을 담당하는 모듈
    /// </summary>
    internal class UnlockController : Module
    {
        /// <summary>
        /// Prefix of each entry's saved flag; the flag key is this plus the table key, so a feature
        /// X gets "Unlock:X_Enable" and "Unlock:X_Show".
        /// </summary>
        private static readonly string PREFS_KEY = "Unlock:";
        private static readonly string DATA_PATH = "Data/UnlockData";
        private static readonly string CONFIRM_KEY = "Text/Button/Confirm";
        private static readonly string WARNING_MESSAGE = "WarningMessage";
        /// <summary>
        /// Suffixes added to a feature name to form table keys: the "_Show" entry controls whether
        /// a feature object is visible, the "_Enable" entry whether the feature may be used.
        /// </summary>
        private static readonly string SHOW = "_Show";
        private static readonly string ENABLE = "_Enable";
        private static readonly string SKIP = "UnlockSkip";

        /// <summary>
        /// Substrings that mark a special mission feature and its hard variant; they also serve as
        /// separators when the chapter number is cut out of the feature name.
        /// </summary>
        private static readonly string SPECIAL_MISSION_FEATURE = "SpecialMission";
        private static readonly string HARD_FEATURE = "Hard";

        [Injection] private PlayerPrefsModule playerPrefsModule;
        [Injection] private StoryHistoryModule storyModule;
        [Injection] private UserLevelDataModule levelModule;

        /// <summary>
        /// Keys are entry names such as feature plus suffix; the WARNING_MESSAGE entry is the
        /// fallback whenever a feature lacks an entry, and indexing it throws if the table does not
        /// contain it.
        /// </summary>
        private Dictionary<string, UnlockData> unlockData;
        /// <summary>
        /// Filled by the level-up handler with entries that have no level condition, and emptied by
        /// the next ClearStageCall, InitCall or UpdateUnlock.
        /// </summary>
        private List<UnlockData> stageUnlockDataList = new List<UnlockData>();     // 언락오픈한 스테이지 만 담는 리스트

        public override void OnRegistered()
        {
            unlockData = IxmeZa.BundleResources.LoadEncodedJson<Dictionary<string, UnlockData>>(DATA_PATH, new JsonConverter[0]);
        }

        /// <summary>
        /// Skip Unlock 프리팹을 이용해 언락 시스템 활성화/비활성화
        /// </summary>
        /// <returns></returns>
        public static bool IsAvailableUnlcok()
        {
            // A missing key reads as -1, so unlocking stays active unless the stored value is
            // exactly 1.
            return PlayerPrefs.GetInt(SKIP, -1) != 1;
        }

        [Handler]
        private void OnHandle(UnlockMessage.InitCall msg)
        {
            // Reloads the table, drops queued notices and evaluates every entry, so flags earned
            // meanwhile are saved without showing any dialog.
            unlockData = IxmeZa.BundleResources.LoadEncodedJson<Dictionary<string, UnlockData>>(DATA_PATH, new JsonConverter[0]);
            stageUnlockDataList.Clear();
            UpdateUnlockData();
        }

        [Handler]
        private bool OnHandle(UnlockMessage.IsAvailableProgressQuery msg)
        {
            // A feature with no "_Enable" entry is always available; with one, it is available
            // only once its saved flag is set. Conditions are not evaluated here, so the answer
            // depends on UpdateUnlockData having run.
            var progress = msg.Progress + ENABLE;
            UnlockData unlock;
            if (unlockData.TryGetValue(progress, out unlock))
            {
                var key = PREFS_KEY + progress;
                if (playerPrefsModule.GetBool(key) == false)
                {
                    if (msg.IsShowMessage == true)
                    {
                        // When blocked and a message is asked for, the notice of the feature's
                        // "_Show" entry is preferred, with the warning entry as fallback.
                        progress = msg.Progress + SHOW;
                        if (unlockData.TryGetValue(progress, out unlock))
                        {
                            var list = new List<UnlockData>();
                            list.Add(unlock);
                            ShowUnlockInformation(list);
                        }
                        else
                        {
                            var list = new List<UnlockData>();
                            list.Add(unlockData[WARNING_MESSAGE]);
                            ShowUnlockInformation(list);
                        }
                    }
                    msg.IsAvailable = false;
                    return true;
                }
            }
            msg.IsAvailable = true;
            return true;
        }

        [Handler]
        private bool OnHandle(UnlockMessage.IsWillAvailableProgressQuery msg)
        {
            // Evaluates the conditions live and neither reads nor writes the saved flag, so it
            // reports whether the feature would unlock right now.
            var progress = msg.Progress + ENABLE;
            if (unlockData.TryGetValue(progress, out UnlockData unlock))
            {
                if (IsClearUnlock(unlock) == false)
                {
                    msg.IsAvailable = false;
                    return true;
                }
            }
            msg.IsAvailable = true;
            return true;
        }

        [Handler]
        private void OnHandle(UnlockMessage.ClearStageCall msg)
        {
            // When a level-up has queued entries, only those are shown and the conditions are not
            // evaluated in this call; otherwise a fresh pass runs and only "Enable" entries with a
            // notice key are shown.
            if (stageUnlockDataList.Any())
            {
                ShowUnlockInformation(stageUnlockDataList);
                stageUnlockDataList.Clear();
            }
            else
            {
                var unlockList = UpdateUnlockData();
                var validList = unlockList.Where(x => x.Type == "Enable" && x.NoticeKey.IsNullOrEmpty() == false).ToList();
                ShowUnlockInformation(validList);
            }
        }

        [Handler]
        private bool OnHandle(UnlockMessage.GetLevelUpUnlockMessage msg)
        {
            // 레벨업이 되어서 언락을 해금시킨다
            var unlockList = UpdateUnlockData();
            // Entries with a level condition become text returned to the caller; an item is null
            // when its notice key has no translation in the current language.
            var validList = unlockList.Where(x => x.NoticeKey.IsNullOrEmpty() == false && x.PlayerLevel != null && x.Type == "Enable");
            var messageList = new List<string>();
            foreach (var item in validList)
            {
                messageList.Add(GetUnlockNoticeText(item));
            }
            msg.Message = messageList;

            // 바로 나타나는게 아닌 게임 리절트에 언락이 있을 수 도 있기에 스테이지 언락 담는 객체에 언락 내역들을 추가해준다
            stageUnlockDataList.AddRange(unlockList.Where(x => x.NoticeKey.IsNullOrEmpty() == false && x.PlayerLevel == null && x.Type == "Enable"));

            return true;
        }

        [Handler]
        public void OnHandle(UnlockMessage.FeatureHideCall msg)
        {
            // During the tutorial the feature object keeps whatever active state it has.
            if (JoinBattleLineModule.IsTutorial)
                return;

            var key = msg.FeatureKey + SHOW;

            if (unlockData.TryGetValue(key, out UnlockData unlock))
            {
                if (msg.FeatureObject != null)
                {
                    var progressKey = PREFS_KEY + key;
                    // The object is shown only after the "_Show" flag has been saved; features
                    // with no "_Show" entry are left untouched.
                    msg.FeatureObject.SetActive(playerPrefsModule.GetBool(progressKey));
                }
            }
        }

        [Handler]
        public void OnHandle(UnlockMessage.UpdateUnlock msg)
        {
            stageUnlockDataList.Clear();
            UpdateUnlockData();
        }

        /// <summary>
        /// Each entry adds one line to a single dialog; an entry whose text is null adds an empty
        /// line.
        /// </summary>
        private void ShowUnlockInformation(List<UnlockData> dataList)
        {
            if (dataList.Any() == false)
                return;

            var builder = new StringBuilder();
            foreach (var item in dataList)
            {
                builder.AppendLine(GetUnlockNoticeText(item));
            }
            var message = builder.ToString();
            if (message.IsNullOrEmpty() == false)
            {
                ModalModule.OpenDialogueMessage openDialogueMessage = new ModalModule.OpenDialogueMessage();
                openDialogueMessage.Description = message;
                openDialogueMessage.ConfirmText = LocalizationDataRepository.TranslateText(CONFIRM_KEY);
                GameSystem.Dispatch(openDialogueMessage, null);
            }
        }

        /// <summary>
        /// Fills the notice template with {0} = level of the feature's "_Enable" entry and {1} =
        /// level of its "_Show" entry, each falling back to the warning entry. With levels 10 and 5
        /// and the template "Lv.{0} / Lv.{1}", the result is "Lv.10 / Lv.5". Returns null when the
        /// notice key is not translated.
        /// </summary>
        private string GetUnlockNoticeText(UnlockData data)
        {
            Language currentLanguage = LocalizationDataRepository.TargetLanguage;
            UnlockData unlockData;
            if (this.unlockData.ContainsKey(data.Feature + ENABLE))
            {
                unlockData = this.unlockData[data.Feature + ENABLE];
            }
            else
            {
                unlockData = this.unlockData[WARNING_MESSAGE];
            }

            UnlockData hideUnlockData;
            if (this.unlockData.ContainsKey(data.Feature + SHOW))
            {
                hideUnlockData = this.unlockData[data.Feature + SHOW];
            }
            else
            {
                hideUnlockData = this.unlockData[WARNING_MESSAGE];
            }

            if (LocalizationDataRepository.Contains(data.NoticeKey, currentLanguage))
            {
                var message = string.Format(LocalizationDataRepository.TranslateText(data.NoticeKey, currentLanguage), unlockData.PlayerLevel, hideUnlockData.PlayerLevel);
                return message;
            }
            return null;
        }

        /// <summary>
        /// 조건에 충족되면 언락.
        /// </summary>
        private List<UnlockData> UpdateUnlockData()
        {
            // Tracks whether any flag changed, so preferences are written and UnlockChangedCall is
            // dispatched once per pass rather than once per entry.
            bool save = false;
            var unlockList = new List<UnlockData>();

            foreach (var item in unlockData)
            {
                var progressKey = PREFS_KEY + item.Key;
                // Entries already flagged are skipped, so an entry is returned by at most one pass
                // while its flag persists.
                if (playerPrefsModule.GetBool(progressKey) == true)
                {
                    continue;
                }

                var feature = FeatureMatrix.Get(item.Value.Feature);
                // Entries whose feature is disabled or hidden are neither flagged nor returned,
                // and stay candidates for later passes.
                if (feature == FeatureOption.Disable || feature == FeatureOption.Hide)
                {
                    continue;
                }

                if (IsClearUnlock(item.Value) == false)
                {
                    continue;
                }

                // The return value of SetBoolWithoutSave gates the save and the notifications, but
                // an entry that met its conditions is added to the result either way.
                if (playerPrefsModule.SetBoolWithoutSave(progressKey, true) == true)
                {
                    save = true;
                    if (item.Value.Type == "Enable")
                    {
                        var icType = item.Value.Feature.ConvertUnlockFeatureToIndicatorData();
                        new ReddotMessage.UpdateIndicatorMessage()
                        {
                            Type = icType,
                            IsIndicate = true
                        }.Dispatch();

                        if (item.Value.Feature.Contains(SPECIAL_MISSION_FEATURE))
                        {
                            string[] stringSeparators = new string[] { SPECIAL_MISSION_FEATURE, HARD_FEATURE };
                            // "SpecialMissionHard3" splits into "", "", "3", giving hard chapter
                            // 3; "SpecialMission" alone leaves "" as the last part, which fails to
                            // parse and becomes chapter 1.
                            var diff_ChapterNumberSplit = item.Value.Feature.Split(stringSeparators, StringSplitOptions.None);
                            var diff_ChapterNumberString = diff_ChapterNumberSplit.Last();
                            var parseNumber = 0;
                            if (int.TryParse(diff_ChapterNumberString, out parseNumber) == false)
                            {
                                parseNumber = 1;
                            }
                            playerPrefsModule.SetSpecialMissionUnlocked(item.Value.Feature.Contains(HARD_FEATURE), parseNumber);
                        }
                    }
                }
                unlockList.Add(item.Value);
            }
            if (save == true)
            {
                playerPrefsModule.Save();
                new UnlockMessage.UnlockChangedCall().Dispatch();
            }
            return unlockList;


        }

        //해당 언락이 획득이 가능한지 체크
        private bool IsClearUnlock(UnlockData data)
        {
            // Holds one result for each condition the entry defines; conditions left null play no
            // part.
            var ret = new List<bool>();
            if (data.PlayerLevel != null)
            {
                ret.Add(LevelUnlock(data));
            }
            if (data.StageClear != null)
            {
                ret.Add(StageUnlock(data));
            }
            if (data.SubQuestClearCount != null)
            {
                ret.Add(SpecialMissionModeUnlock(data));
            }
            // and로 계산
            if (data.IsAND == true)
            {
                // AND fails if any present condition failed; with no conditions at all the entry
                // passes.
                if (ret.Exists(x => x == false))
                {
                    return false;
                }
            }
            // or로 계산
            if (data.IsAND == false)
            {
                // OR needs at least one passing condition, so with no conditions the entry never
                // passes. For level 10 and stage 5 required, a level 12 player whose highest stage
                // is 3 fails under AND and passes under OR.
                if (ret.Exists(x => x == true) == false)
                {
                    return false;
                }
            }
            return true;
        }

        private bool LevelUnlock(UnlockData data)
        {
            // Passes when the player's level is at least the required level.
            if (data.PlayerLevel != null && levelModule.Level < data.PlayerLevel.GetValueOrDefault())
            {
                return false;
            }
            return true;
        }

        private bool StageUnlock(UnlockData data)
        {
            if (data.StageClear != null)
            {
                // The highest finished stage of the matching type arrives as a string; if it does
                // not parse, the condition fails. With StageClear 105 and "104" stored, 104 < 105
                // fails.
                var stageType = StoryModeConverter.FindStageType(data.StageClear.Value);
                var value = storyModule.GetMaxFinished(stageType);
                var max = 0;
                var success = int.TryParse(value, out max);
                if (success == false || max < data.StageClear)
                {
                    return false;
                }
            }
            return true;
        }

        private bool SpecialMissionModeUnlock(UnlockData data)
        {
            // Adds up clear counts over the missions of the normal-difficulty chapter whose number
            // matches, or over every sub-objective stage when no chapter is set. If no chapter
            // matches, the count stays 0, and the entry passes only when the total reaches the
            // required count.
            var subClearCount = data.SubQuestClearCount.Value;
            var playerClearCount = 0;
            if (data.SubQuestChapter != null)
            {
                var chapterTable = SpecialMissionDataManager.GetChapterDataTable(StageDifficulty.Normal);
                foreach (var chapterData in chapterTable.Values)
                {
                    if (chapterData.ChapterNumber == data.SubQuestChapter && data.SubQuestChapter != null)
                    {
                        // Both ends of the mission id range are included.
                        for (var missionId = chapterData.MissionIDFrom; missionId <= chapterData.MissionIDTo; missionId++)
                        {
                            playerClearCount += this.storyModule.GetSubQuestClearCount(missionId);
                        }
                        break;
                    }
                }
            }
            else
            {
                var stageIds = SubObjectiveDataRepository.GetAllStageIDs();
                foreach (var id in stageIds)
                {
                    playerClearCount += this.storyModule.GetSubQuestClearCount(id);
                }
            }

            if (playerClearCount < subClearCount)
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Fields, readonly ones included, are filled straight from JSON; a null condition means the
    /// condition is absent.
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    public class UnlockData
    {
        public readonly string Name;
        public readonly string Type;
        public readonly string Feature;
        public readonly string NoticeKey;

        public readonly int? PlayerLevel;
        public readonly int? StageClear;
        public readonly int? SubQuestChapter;
        public readonly int? SubQuestClearCount;


        /// <summary>
        /// True combines the present conditions with AND, false with OR.
        /// </summary>
        public readonly bool IsAND;
    }
}
