/*
 * Builds the special mission tables from two encoded JSON resources and tracks each mission's
 * clear state from server history. The constructor's order matters. Missions load before chapters,
 * because each chapter collects its missions from the mission table. Missions and chapters whose
 * chapter feature is not enabled are then dropped. The remaining missions of each difficulty are
 * chained through NextStageID in ID order, and only then is progress computed. Most lookups
 * resolve a mission ID by scanning the chapters' inclusive ID ranges.
 */
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClientMV.Data
{
    public class SpecialMissionDataManager
    {
        private readonly string missionDataPath = "Data/SpecialMissionData";
        private readonly string chapterDataPath = "Data/SpecialMissionChapterData";
        /// <summary>
        /// Keyed by mission ID. Entries of disabled chapters are removed, and LoadProgress rewrites
        /// each entry's ClearData.State.
        /// </summary>
        public Dictionary<int, SpecialMissionData> MissionDataTable;
        public Dictionary<int, SpecialMissionChapterData> ChapterDataTable;

        public SpecialMissionDataManager()
        {
            LoadMissionData();
            LoadChapterData();

            // Enumerable.Reverse buffers the entries first, so removing from the dictionary inside
            // the loop does not disturb enumeration. This runs before the chapter filter, so every
            // mission can still find its chapter. A mission outside every range gets chapter 0 and
            // is checked against SpecialMission0.
            foreach (var stage in MissionDataTable.Reverse())
            {
                var chapterNum = GetChapterNumberByID(stage.Value.ID);
                var IsChapterEnable = Melvezo.FeatureMatrix.Get($"SpecialMission{chapterNum}") == FeatureOption.Enable;
                if (IsChapterEnable == false)
                {
                    MissionDataTable.Remove(stage.Key);
                }
            }

            foreach (var chapter in ChapterDataTable.Reverse())
            {
                var chapterNum = chapter.Value.ChapterNumber;
                var IsChapterEnable = Melvezo.FeatureMatrix.Get($"SpecialMission{chapterNum}") == FeatureOption.Enable;
                if (IsChapterEnable == false)
                {
                    ChapterDataTable.Remove(chapter.Key);
                }
            }

            // Each difficulty's missions are sorted by ID and linked forward. For IDs 101, 102 and
            // 103 this sets 101→102 and 102→103, and 103 keeps no NextStageID.
            foreach (StageDifficulty difficulty in Enum.GetValues(typeof(StageDifficulty)))
            {
                var missionList = MissionDataTable
                    .Where(item => GetStageDifficultyByID(item.Key) == difficulty)
                    .OrderBy(item => item.Key)
                    .Select(item => item.Value);

                if (missionList != null && missionList.Count() > 0)
                {
                    var missionArray = missionList.ToArray();
                    for (int i = 0; i < missionArray.Length - 1; i++)
                    {
                        missionArray[i].NextStageID = missionArray[i + 1].ID;
                    }
                }
            }

            // Progress needs the filtered, linked tables, so it runs last. Handler registration
            // waits until GameSystem reports it is initialized.
            LoadProgress();

            if (GameSystem.IsInitialized)
                GameSystem.RegisterObject(this, "update_story");
        }

        public void LoadMissionData()
        {
            MissionDataTable = BundleResources.LoadEncodedJson<Dictionary<int, SpecialMissionData>>(missionDataPath, new StageDataConverter());
        }

        /// <summary>
        /// Must run after LoadMissionData, since it reads MissionDataTable. Each chapter's Missions
        /// is rebuilt in ascending ID order over its inclusive range, skipping absent IDs: a
        /// chapter of 101–105 without 104 gets four missions.
        /// </summary>
        public void LoadChapterData()
        {
            ChapterDataTable = BundleResources.LoadEncodedJson<Dictionary<int, SpecialMissionChapterData>>(chapterDataPath);

            //ChapterData Missions를 초기화해줌.
            foreach (var row in ChapterDataTable)
            {
                var chapterData = row.Value;
                chapterData.Missions = new List<SpecialMissionData>();
                for (int i = chapterData.MissionIDFrom; i <= chapterData.MissionIDTo; i++)
                {
                    if (MissionDataTable.ContainsKey(i))
                    {
                        chapterData.Missions.Add(MissionDataTable[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes ClearData.State per difficulty from the highest finished mission the history
        /// query reports. A difficulty with no chapters gets first int.MaxValue and last 0, so its
        /// loops do nothing.
        /// </summary>
        public void LoadProgress() // 진행도 불러오기
        {
            foreach (StageDifficulty difficulty in Enum.GetValues(typeof(StageDifficulty)))
            {
                var first = GetFirstStageID(difficulty);
                var last = GetLastStageID(difficulty);
                var lastFinishedMission = 0;
                var query = new StoryHistoryModule.GetMaxFinishedQuery(EvtaRel.Duel.DuelType.SpecialMission, difficulty);
                // With no history, every mission in range becomes NotCleared and only the first
                // one becomes ToClear.
                if (query.Query() == false)
                {
                    //진행도 없음

                    for (int i = first; i <= last; i++)
                    {
                        var stage = MissionDataTable[i];
                        stage.ClearData.State = StageState.NotCleared;
                    }

                    if (MissionDataTable.ContainsKey(first))
                    {
                        var firstStage = MissionDataTable[first];
                        firstStage.ClearData.State = StageState.ToClear;
                    }
                    continue;
                }
                else
                {
                    lastFinishedMission = query.LastID;
                }

                bool unlock = false;
                // With first 101, last 105 and LastID 102, missions 101–102 become Cleared, 103
                // becomes ToClear and 104–105 become NotCleared. Direct indexing requires every ID
                // from first to last to be in MissionDataTable, or the indexer throws.
                for (int i = first; i <= last; ++i)
                {
                    var stage = MissionDataTable[i];
                    if (stage.ID <= lastFinishedMission)
                    {
                        stage.ClearData.State = StageState.Cleared;
                    }
                    else if (unlock == false)
                    {
                        stage.ClearData.State = StageState.ToClear;
                        unlock = true;
                    }
                    else
                    {
                        stage.ClearData.State = StageState.NotCleared;
                    }
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown ID; TryGetMissionDataByID returns null
        /// instead.
        /// </summary>
        public SpecialMissionData GetMissionDataByID(int missionID)
        {
            return MissionDataTable[missionID];
        }

        public SpecialMissionData TryGetMissionDataByID(int missionID)
        {
            if (MissionDataTable.ContainsKey(missionID))
            {
                return GetMissionDataByID(missionID);
            }
            return null;
        }

        /// <summary>
        /// Returns the ID of the entry the dictionary enumerates last, across all difficulties; an
        /// empty table makes Last() throw.
        /// </summary>
        public int GetLastStageID()
        {
            return MissionDataTable.Last().Value.ID;
        }

        /// <summary>
        /// Returns the highest MissionIDTo among this difficulty's chapters, or 0. GetFirstStageID
        /// mirrors this with the lowest MissionIDFrom, or int.MaxValue.
        /// </summary>
        public int GetLastStageID(StageDifficulty difficulty)
        {
            int ret = 0;
            foreach (var csData in ChapterDataTable.Values)
            {
                if (csData.Difficulty == difficulty && ret < csData.MissionIDTo)
                {
                    ret = csData.MissionIDTo;
                }
            }
            return ret;
        }

        public int GetFirstStageID(StageDifficulty difficulty)
        {
            int ret = int.MaxValue;
            foreach (var csData in ChapterDataTable.Values)
            {
                if (csData.Difficulty == difficulty && csData.MissionIDFrom < ret)
                {
                    ret = csData.MissionIDFrom;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the first chapter whose range holds the ID, or 0; GetStageDifficultyByID scans
        /// the same way but falls back to Normal.
        /// </summary>
        public int GetChapterNumberByID(int missionID)
        {
            foreach (var csData in ChapterDataTable.Values)
            {
                if (csData.MissionIDFrom <= missionID && missionID <= csData.MissionIDTo)
                {
                    return csData.ChapterNumber;
                }
            }
            return 0;
        }

        /// <summary>
        /// Matches on chapter number alone, so if difficulties share a number, the first chapter
        /// enumerated wins.
        /// </summary>
        public int GetLastStageIdInChapter(int chapterNumber)
        {
            foreach (var csData in ChapterDataTable.Values)
            {
                if (csData.ChapterNumber == chapterNumber)
                {
                    return csData.MissionIDTo;
                }
            }
            return 0;
        }

        /// <summary>
        /// Gives the mission's 1-based position in its chapter from display numbers: Number 7 in a
        /// chapter whose first mission has Number 5 yields 3. Returns 0 when no range holds the ID.
        /// </summary>
        public int GetStageOrderByID(int missionID)
        {
            SpecialMissionData sData = GetMissionDataByID(missionID);
            if (sData == null)
            {
                return 0;
            }
            int ret = 0;
            foreach (var csData in ChapterDataTable.Values)
            {
                if (csData.MissionIDFrom <= missionID && missionID <= csData.MissionIDTo)
                {
                    SpecialMissionData firstSData = GetMissionDataByID(csData.MissionIDFrom);
                    ret = sData.Number - firstSData.Number + 1;
                    break;
                }
            }
            return ret;
        }

        public StageDifficulty GetStageDifficultyByID(int missionID)
        {
            foreach (var csData in ChapterDataTable.Values)
            {
                if (csData.MissionIDFrom <= missionID && missionID <= csData.MissionIDTo)
                {
                    return csData.Difficulty;
                }
            }
            return StageDifficulty.Normal;
        }

        /// <summary>
        /// Rekeys this difficulty's chapters by ChapterNumber; Add throws if two of them share a
        /// number.
        /// </summary>
        public Dictionary<int, SpecialMissionChapterData> GetChapterDataTable(StageDifficulty difficulty)
        {
            var dataTable = new Dictionary<int, SpecialMissionChapterData>();
            foreach (var row in ChapterDataTable)
            {
                if (row.Value.Difficulty == difficulty)
                {
                    dataTable.Add(row.Value.ChapterNumber, row.Value);
                }
            }
            return dataTable;
        }

        public Dictionary<int, List<SpecialMissionChapterData>> GetChapterDataListDataTable()
        {
            var dataTable = new Dictionary<int, List<SpecialMissionChapterData>>();
            foreach (var row in ChapterDataTable)
            {
                if (dataTable.ContainsKey(row.Value.ChapterNumber) == false)
                {
                    dataTable.Add(row.Value.ChapterNumber, new List<SpecialMissionChapterData>());
                }
                dataTable[row.Value.ChapterNumber].Add(row.Value);
            }
            return dataTable;
        }

        /// <summary>
        /// Derives the state from the history query instead of the cached ClearData, following the
        /// constructor's NextStageID chain. With LastID 102 whose next is 103, IDs up to 102 are
        /// Cleared and 103 is ToClear. Without history, only the difficulty's first stage is
        /// ToClear.
        /// </summary>
        public StageState GetStageClearStateFromUserDocument(int stageId)
        {
            if (MissionDataTable.ContainsKey(stageId) == false)
            {
                return StageState.NotCleared;
            }

            int lastClearedStageId = -1;
            int firstUnclearedStageId = -1;
            StageDifficulty difficulty = GetStageDifficultyByID(stageId);
            var query = new StoryHistoryModule.GetMaxFinishedQuery(EvtaRel.Duel.DuelType.SpecialMission, difficulty);
            if (query.Query())
            {
                lastClearedStageId = query.LastID;
                var lastClearedStageData = TryGetMissionDataByID(query.LastID);
                if (lastClearedStageData != null && lastClearedStageData.NextStageID != null)
                {
                    var firstUnclearedStage = TryGetMissionDataByID((int)lastClearedStageData.NextStageID);
                    if (firstUnclearedStage != null)
                    {
                        firstUnclearedStageId = firstUnclearedStage.ID;
                    }
                }
            }
            else
            {
                firstUnclearedStageId = GetFirstStageID(difficulty);
            }

            if (stageId <= lastClearedStageId)
            {
                return StageState.Cleared;
            }
            else if (stageId == firstUnclearedStageId)
            {
                return StageState.ToClear;
            }

            return StageState.NotCleared;
        }

        /// <summary>
        /// Reached through the "update_story" registration made in the constructor. Any changed key
        /// starting with "special" triggers a full LoadProgress.
        /// </summary>
        [Handler("update_story")]
        private void OnHandler(ServerDataModule.TableUpdated msg)
        {
            if (msg.Changes.Keys.ToList().Exists(x => x.StartsWith("special")) == true)
            {
                this.LoadProgress();
            }
        }
    }
}
