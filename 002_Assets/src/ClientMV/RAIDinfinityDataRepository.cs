/*
 * Loads the infinity mode's chapter, stage and skip tables from bundled JSON, each keyed by an
 * integer ID; stages are read through StageDataConverter. A chapter covers the inclusive stage ID
 * range StageIDFrom to StageIDTo, and each stage stores its chapter number, which the lookups use
 * to move between the tables. LoadProgress must run before any clear-state read such as
 * GetCleardStageCount. It takes the highest finished infinity stage from story history and marks
 * each stage Cleared, ToClear or NotCleared. The chapter-based lookups log through Trace.Error and
 * return null when an ID is missing.
 */
using IxmeZa;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Melvezo;
using EvtaRel.Duel;
using ClientMV.Data;
using Newtonsoft.Json;

namespace ClientMV
{
	/// <summary>
	/// MemberSerialization.Fields makes Json.NET map every field, readonly ones included, directly
	/// from the JSON, since there are no setters.
	/// </summary>
	[JsonObject(MemberSerialization.Fields)]
	public class InfinityChapterData
    {
		public readonly int Index;

		public readonly int StageIDFrom;

		public readonly int StageIDTo;

		public readonly string ChapterNameKey;
	}

	[JsonObject(MemberSerialization.Fields)]
    public class InfinitySkipData
    {
		public readonly int Index;

		public readonly int StageIDFrom;

		public readonly int StageIDTo;

		public readonly string CostName;

		public readonly int CostCount;
	}

	public class InfinityStageData : StageDataBase
    {
		[JsonProperty]
		public readonly int Chapter;

		[JsonProperty]
		public readonly string ScenarioType;

		[JsonProperty]
		public readonly string IntroScript;

		[JsonProperty]
		public readonly string InitScript;

		[JsonProperty]
		public readonly string CustomEvent1;

		[JsonProperty]
		public readonly string CustomEventValue1_1;

		[JsonProperty]
		public readonly string CustomEventValue1_2;

		[JsonProperty]
		public readonly string CustomEvent2;

		[JsonProperty]
		public readonly string CustomEventValue2_1;

		[JsonProperty]
		public readonly string CustomEventValue2_2;

		[JsonProperty]
		public readonly int SummonMultipleCount;

		[JsonProperty]
		public readonly string StartingCardName1;

		[JsonProperty]
		public readonly int? StartingCardLevel1;

		[JsonProperty]
		public readonly int? StartingCardAtk1;

		[JsonProperty]
		public readonly int? StartingCardHp1;

		[JsonProperty(ItemConverterType = typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public readonly EvtaRel.SlotEnum? StartingCardSlot1;

		[JsonProperty]
		public readonly string StartingCardName2;

		[JsonProperty]
		public readonly int? StartingCardLevel2;

		[JsonProperty]
		public readonly int? StartingCardAtk2;

		[JsonProperty]
		public readonly int? StartingCardHp2;

		[JsonProperty(ItemConverterType = typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public readonly EvtaRel.SlotEnum? StartingCardSlot2;

		[JsonProperty]
		public readonly string StartingCardName3;

		[JsonProperty]
		public readonly int? StartingCardLevel3;

		[JsonProperty]
		public readonly int? StartingCardAtk3;

		[JsonProperty]
		public readonly int? StartingCardHp3;

		[JsonProperty(ItemConverterType = typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public readonly EvtaRel.SlotEnum? StartingCardSlot3;

		[JsonProperty]
		public readonly int? InitialResourceTurn;


        /// <summary>
        /// Gives each stage its own clear-state object at creation, so LoadProgress can set
        /// ClearData.State on every loaded stage.
        /// </summary>
        public InfinityStageData()
        {
			ClearData = new Data.StageClearData(0);
		}

	}

	public class InfinityModeDataRepository
    {
		public static readonly int ALERT_CHAPTER = 0;
		public static readonly int NORMAL_CHAPTER = 1;

		private readonly Dictionary<int, InfinityChapterData> infinityChapterDatas;

		private readonly Dictionary<int, InfinityStageData> infinityStageDatas;

		private readonly Dictionary<int, InfinitySkipData> infinitySkipDatas;

		private readonly string CHAPTER_DATA_PATH = "Data/InfinityChapterData";

		private readonly string STAGE_DATA_PATH = "Data/InfinityStageData";

		private readonly string SKIP_DATA_PATH = "Data/InfinitySkipData";

		public InfinityModeDataRepository()
        {
			infinityChapterDatas = BundleResources.LoadEncodedJson<Dictionary<int, InfinityChapterData>>(CHAPTER_DATA_PATH);
			infinityStageDatas = BundleResources.LoadEncodedJson<Dictionary<int, InfinityStageData>>(STAGE_DATA_PATH, new StageDataConverter());
			infinitySkipDatas = BundleResources.LoadEncodedJson<Dictionary<int, InfinitySkipData>>(SKIP_DATA_PATH);
		}

		/// <summary>
		/// Example: if the last finished stage is 5 and stages 1 to 10 exist, stages 1 to 5 become
		/// Cleared, 6 becomes ToClear, and 7 to 10 become NotCleared.
		/// </summary>
		public void LoadProgress()
        {
			var lastFinishedStageId = 0;
			var query = new StoryHistoryModule.GetLifetimeMaxFinishedQuery(EvtaRel.Duel.DuelType.Infinity, StageDifficulty.Normal);
			// When the query finds nothing, only the first dictionary entry is marked ToClear and
			// the method returns; the other stages keep their current state.
			if(query.Query(null))
            {
				lastFinishedStageId = query.LastID;
			}
            else
            {
				infinityStageDatas.First().Value.ClearData.State = Data.StageState.ToClear;
				return;
			}

			var findToClear = false;
			foreach (var stage in infinityStageDatas)
            {
				if(stage.Value.ID <= lastFinishedStageId)
                {
					stage.Value.ClearData.State = Data.StageState.Cleared;
					continue;
				}

				// The single ToClear stage is the first one met, in dictionary enumeration order,
				// whose ID exceeds the last finished ID; later unfinished stages become
				// NotCleared.
				if (!findToClear)
				{
					stage.Value.ClearData.State = Data.StageState.ToClear;
					findToClear = true;
				}
				else
                {
					stage.Value.ClearData.State = Data.StageState.NotCleared;
				}
			}
        }

		public InfinityStageData GetStageData(int stageId)
        {
			if (!infinityStageDatas.ContainsKey(stageId))
				return null;

			return infinityStageDatas[stageId];
        }

		public InfinitySkipData GetSkipData(int stageId)
        {
			// Chooses the skip entry whose inclusive range holds stageId; when ranges overlap, the
			// one with the largest StageIDFrom wins. For example, ranges 1–50 and 21–40 both match
			// stageId 30, and 21–40 is returned. With no match the result is null.
			var infinitySkipDatasInRange = infinitySkipDatas.Where(x => (x.Value.StageIDFrom <= stageId && stageId <= x.Value.StageIDTo));

			var infinitySkipDatasOrderedByRange = infinitySkipDatasInRange.OrderBy(x => x.Value.StageIDFrom);

			return infinitySkipDatasOrderedByRange.Select(x => x.Value).LastOrDefault();
		}

		public List<InfinityStageData> GetStageDatas()
        {
			return infinityStageDatas.Values.OrderBy(x => x.ID).ToList();
        }

		public InfinityStageData GetLastStageData(int chapterNum)
        {
			if(!infinityChapterDatas.ContainsKey(chapterNum))
            {
				Trace.Error("InfinityModeDataRepository.GetLastStageData");
				return null;
			}

			int lastStageNum = infinityChapterDatas[chapterNum].StageIDTo;
			if(!infinityStageDatas.ContainsKey(lastStageNum))
            {
				Trace.Error("InfinityModeDataRepository.GetLastStageData");
				return null;
			}

			return infinityStageDatas[lastStageNum];
		}

		public InfinityStageData GetFirstStageData(int chapterNum)
		{
			if (!infinityChapterDatas.ContainsKey(chapterNum))
			{
				Trace.Error("InfinityModeDataRepository.GetFirstStageData");
				return null;
			}

			int firstStageNum = infinityChapterDatas[chapterNum].StageIDFrom;
			if (!infinityStageDatas.ContainsKey(firstStageNum))
			{
				Trace.Error("InfinityModeDataRepository.GetFirstStageData");
				return null;
			}

			return infinityStageDatas[firstStageNum];
		}

		/// <summary>
		/// Returns one starting ID per chapter, in the chapter dictionary's enumeration order,
		/// unsorted.
		/// </summary>
		public List<int> GetFirstStageIDs()
        {
			return infinityChapterDatas.Values.Select(x => x.StageIDFrom).ToList();
        }

		/// <summary>
		/// Goes from stage to chapter number to chapter record; a missing stage or chapter logs an
		/// error and yields null.
		/// </summary>
		public InfinityChapterData GetChapterDataByStageId(int stageId)
		{
			if(!infinityStageDatas.ContainsKey(stageId))
            {
				Trace.Error("InfinityModeDataRepository.GetChapterDataByStageId");
				return null;
            }


			int chapter = infinityStageDatas[stageId].Chapter;
			if(!infinityChapterDatas.ContainsKey(chapter))
            {
				Trace.Error("InfinityModeDataRepository.GetChapterDataByStageId");
				return null;
			}

			return infinityChapterDatas[chapter];
		}

		/// <summary>
		/// Counts Cleared stages across the whole chapter containing stageId, so the result
		/// reflects states last set by LoadProgress. For example, chapter 11–20 with stages 11 to
		/// 14 cleared returns 4. Every ID in the chapter's range is expected to exist in the stage
		/// table.
		/// </summary>
		public int GetCleardStageCount(int stageId)
        {
			var chapter = GetChapterDataByStageId(stageId);
			var clearStageCount = 0;
			for(int i=chapter.StageIDFrom; i<=chapter.StageIDTo; i++)
            {
				var stage = GetStageData(i);

				if(stage.ClearData.State == Data.StageState.Cleared)
				{
					clearStageCount++;
				}
			}

			return clearStageCount;
		}

		/// <summary>
		/// True only when stageId is the StageIDTo of its own chapter; an unknown stage or chapter
		/// gives false after GetChapterDataByStageId logs.
		/// </summary>
		public bool IsLastStage(int stageId)
		{
			var chapter = GetChapterDataByStageId(stageId);

			return (chapter != null && chapter.StageIDTo == stageId);
		}
	}
}
