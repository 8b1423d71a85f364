/*
 * Loads the original story stage and comic tables from encoded JSON and links them. Each stage
 * gets an opponent deck built from its own row, and each comic collects the consecutive stages in
 * its ID block. Stages must load before comics, because comic linking reads StageDataTable.
 * LoadProgress is called separately and sets every stage's clear state from the story history
 * query.
 */
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ClientMV.Data
{
    /// <summary>오리지널스토리 데이터 테이블</summary>
    public class OriginalStoryDataManager
    {
        /// <summary>
        /// Base for stage IDs: comic N owns the IDs starting at 400000 + N*1000 + 1.
        /// </summary>
        public const int ORIGINAL_STORY_START_ID = 400000;

        /// <summary>스테이지 테이블</summary>
        public Dictionary<int, OriginalStoryStageData> StageDataTable;

        /// <summary>코믹스 테이블</summary>
        public Dictionary<int, OriginalStoryComicsData> ComicsDataTable;

        private readonly string stageDataPath = "Data/OriginalStoryStageData";
        private readonly string comicsDataPath = "Data/OriginalStoryComicsData";

        public OriginalStoryDataManager()
        {
            LoadStageData();
            LoadComicsData();
        }

        #region Privates

        private void LoadStageData()
        {
            if (ComicsDataTable != null)
                return;

            // 기초 데이터 로드
            StageDataTable = BundleResources.LoadEncodedJson<Dictionary<int, OriginalStoryStageData>>(stageDataPath, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

            // 상대 덱 정보는 따로 로드
            var DeckTable = BundleResources.LoadEncodedJson<Dictionary<int, Dictionary<string, string>>>(stageDataPath);
            // The same asset is read a second time as raw string maps, so the numbered opponent
            // columns can be read by name. A column missing from a row throws
            // KeyNotFoundException.
            foreach (var pair in DeckTable)
            {
                var data = pair.Value;

                // 덱 정보 만들어서 덱 클래스에 삽입
                List<CardInfo> deck = new List<CardInfo>();
                // Slots run from 1 to Deck.MaxCardCount. A null card name skips its slot, so a
                // deck can be shorter than the maximum.
                for (int i = 1; i <= EvtaRel.Duel.Deck.MaxCardCount; ++i)
                {
                    string opponentCardName = data["OpponentCardName" + i];
                    string opponentCardLevel = data["OpponentCardLevel" + i];

                    if (opponentCardName != null)
                        deck.Add(new CardInfo(opponentCardName, opponentCardLevel.ToInt(1)));
                }
                var stage = StageDataTable[pair.Key];
                stage.OpponentDeck = new DeckInfo(string.Empty, stage.OpponentLeader, deck);
            }
        }

        private void LoadComicsData()
        {
            if (ComicsDataTable != null)
                return;

            // 기초 데이터 로드
            ComicsDataTable = BundleResources.LoadEncodedJson<Dictionary<int, OriginalStoryComicsData>>(comicsDataPath);

            // ID순서로 돌면서 코믹스의 Stage리스트, 스테이지 넘버 초기화
            foreach (var pair in ComicsDataTable)
            {
                var comicsData = pair.Value;                
                comicsData.Stages = new List<OriginalStoryStageData>();
                int episodeNumber = 0;

                // Walks the comic's block in ID order, numbers episodes from 1 and stops at the
                // first missing ID. For comic 1 with stages 401001 to 401003, those become
                // episodes 1 to 3 and the walk ends at 401004.
                for (int stageID = comicsData.StageIDFrom; stageID <= comicsData.StageIDTo; ++stageID)
                {
                    if (!StageDataTable.ContainsKey(stageID))
                        break;

                    StageDataTable[stageID].episodeNumber = ++episodeNumber;
                    comicsData.Stages.Add(StageDataTable[stageID]);
                }
            }
        }

        #endregion

        public void LoadProgress()
        {
            int lastClearStageID = 0;

            StoryHistoryModule.GetMaxFinishedQuery query = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.OriginalStory, StageDifficulty.Normal);
            // If the query fails or returns LastID -1, lastClearStageID stays 0 and no stage
            // counts as cleared.
            if (query.Query() && query.LastID != -1)
            {
                lastClearStageID = query.LastID;
            }
            else
            {
                StageDataTable.First().Value.ClearData.State = StageState.ToClear;
            }

            // 진행한 스테이지 조회 결과를 적용
            bool isToClear = false;
            // Stages at or below the last cleared ID become Cleared. The next stage in enumeration
            // order becomes ToClear, and the rest become NotCleared. With 401002 as the last
            // clear, 401001 and 401002 are Cleared and 401003 is ToClear.
            foreach (var stage in StageDataTable)
            {
                if (stage.Value.ID <= lastClearStageID)
                {
                    stage.Value.ClearData.State = StageState.Cleared;
                }
                else if (isToClear == false)
                {
                    stage.Value.ClearData.State = StageState.ToClear;
                    isToClear = true;
                }
                else
                {
                    stage.Value.ClearData.State = StageState.NotCleared;
                }
            }
        }

        public OriginalStoryStageData GetStageDataByID(int stageID)
        {
            // Throws KeyNotFoundException for an ID that is not in the table.
            return StageDataTable[stageID];
        }

        public int GetLastStageID()
        {
            // Returns the ID of the table's last entry in enumeration order. An empty table
            // throws.
            return StageDataTable.Last().Value.ID;
        }
    }
}
