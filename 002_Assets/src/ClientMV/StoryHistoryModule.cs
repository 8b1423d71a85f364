/*
 * Answers story-progress queries from the user's cached server data. Each query handler turns a
 * duel type and difficulty into a stage-type key through StoryModeConverter, reads that row from
 * the user's stage table, and parses one of its string fields into the query's LastID. A handler
 * returns false when there is no user, no row, or the field is not a whole number. Separate
 * helpers read per-stage sub-quest stars and the raw furthest-finished value.
 */
using System;
using EvtaRel;
using Melvezo;
using UnityEngine;
using SELRINOR.Network;

using ClientMV.Data;
using ClientMV.Protocol;
using DrasaBex;
using Duel = EvtaRel.Duel;

namespace ClientMV
{
    internal class StoryHistoryModule : Module
    {
        public class GetMaxFinishedQuery : QueryBase
        {
            /// <summary>
            /// Reply field. It stays 0 unless a handler writes it.
            /// </summary>
            [QueryReply] public int LastID = 0;

            public GetMaxFinishedQuery(Duel.DuelType type_, StageDifficulty difficulty_ = StageDifficulty.Normal)
            {
                Type = type_;
                Difficulty = difficulty_;
            }

            public Duel.DuelType Type { get; set; }
            public StageDifficulty Difficulty { get; set; }
        }

        public class GetLifetimeMaxFinishedQuery : QueryBase
        {
            [QueryReply] public int LastID = 0;

            public GetLifetimeMaxFinishedQuery(Duel.DuelType type_, StageDifficulty difficulty_ = StageDifficulty.Normal)
            {
                Type = type_;
                Difficulty = difficulty_;
            }

            public Duel.DuelType Type { get; set; }
            public StageDifficulty Difficulty { get; set; }
        }

        public class GetLastPlayedQuery : QueryBase
        {
            [QueryReply] public int LastID = 0;
            [QueryReply] public Timestamp LastUpdatedTime;

            public GetLastPlayedQuery(Duel.DuelType type_, StageDifficulty difficulty_ = StageDifficulty.Normal)
            {
                Type = type_;
                Difficulty = difficulty_;
            }

            public Duel.DuelType Type { get; set; }
            public StageDifficulty Difficulty { get; set; }
        }

        [Injection] private ServerDataModule serverData = null;

        [Handler]
        public bool OnQuery(GetMaxFinishedQuery msg)
        {
            if(serverData.User != null)
            {
                // Example: SpecialMission with Hard gives the key "special_hard".
                var typeString = StoryModeConverter.ConvertStageTypeToString(msg.Type, msg.Difficulty);
                var stageType = EnumImpl<StageType>.FromRawValue(typeString);
                var stageRow = serverData.User.Stage.ReadByKey(stageType);
                // When the row exists, the result is the parse result. A non-numeric maxFinished
                // writes 0 into LastID and returns false.
                if(stageRow != null)
                    return int.TryParse(stageRow.maxFinished, out msg.LastID);
            }

            return false;
        }

        [Handler]
        public bool OnQuery(GetLastPlayedQuery msg)
        {
            if(serverData.User != null)
            {
                var typeString = StoryModeConverter.ConvertStageTypeToString(msg.Type, msg.Difficulty);
                var stageType = EnumImpl<StageType>.FromRawValue(typeString);
                var stageRow = serverData.User.Stage.ReadByKey(stageType);
                if(stageRow != null)
                {
                    // The timestamp is filled before parsing, so it is set even when the parse
                    // fails. A null time becomes a new Timestamp.
                    msg.LastUpdatedTime = stageRow.lastUpdateTime ?? new Timestamp();
                    return int.TryParse(stageRow.lastPlayed, out msg.LastID);
                }
            }

            return false;
        }

        [Handler]
        public bool OnQuery(GetLifetimeMaxFinishedQuery msg)
        {
            if (serverData.User != null)
            {
                var typeString = StoryModeConverter.ConvertStageTypeToString(msg.Type, msg.Difficulty);
                var stageType = EnumImpl<StageType>.FromRawValue(typeString);
                var stageRow = serverData.User.Stage.ReadByKey(stageType);
                // Same lookup as the max-finished query, but reads lifetimeMaxFinished.
                if (stageRow != null)
                    return int.TryParse(stageRow.lifetimeMaxFinished, out msg.LastID);
            }

            return false;
        }

        public ClientMV.Protocol.StageHistoryRow GetSubQuestInfo(int stageID)
        {
            // Rows are keyed by the stage ID as a string. A missing row yields a new default row,
            // so callers need no null check.
            return serverData.User.StageHistory.ReadByKey(stageID.ToString()) ?? new ClientMV.Protocol.StageHistoryRow();
        }

        public int GetSubQuestClearCount(int stageID)
        {
            ClientMV.Protocol.StageHistoryRow subQuestInfo = GetSubQuestInfo(stageID);
            // Counts the true star flags, from 0 to 3. For example, star1 and star3 set gives 2.
            int starCount = System.Linq.Enumerable.Count(new[] { subQuestInfo.star1, subQuestInfo.star2, subQuestInfo.star3 }, x => x);

            return starCount;
        }

        /// <summary>
        /// Takes the stage-type string directly and returns the raw field, or null when there is no
        /// user or no row.
        /// </summary>
        public string GetMaxFinished(string stageType)
        {
            if (serverData.User != null)
            {
                var stageRow = serverData.User.Stage.ReadByKey(EnumImpl<StageType>.FromRawValue(stageType));
                if (stageRow != null)
                {
                    return stageRow.maxFinished;
                }
            }

            return null;
        }
    }
}
