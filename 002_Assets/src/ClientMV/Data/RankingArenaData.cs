/*
 * Holds a fixed table of ranked-arena tiers, built in code when the repository is constructed, and
 * answers lookups by tier name, by Index, or as a full list. Load assigns the whole dictionary in
 * one step, so every query after construction sees the same two entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ClientMV.Data
{
    public class RankingArenaDataRepository
    {
        /// <summary>
        /// Keyed by each entry's Name, so both Find overloads return the same shared objects.
        /// </summary>
        private Dictionary<string, RankingArenaData> data;

        private readonly string dataPath = "Data/RankingArenaData";

        public RankingArenaDataRepository()
        {
            // Load runs in the constructor, so data is filled before any Find or GetAllValues call
            // can reach it.
            Load();
        }

        private void Load()
        {
            //Load
            Dictionary<string, RankingArenaData> temp = new Dictionary<string, RankingArenaData>
            {
                { "RankArena_1", new RankingArenaData
                {
                    Name = "RankArena_1",
                    Category = "RankPVP",
                    Index = 0,
                    RangeMin = 0,
                    RangeMax = 499,
                    SeasonResetScore = 50,
                    WinRewardName = "RankArena_Win_Baisc",
                    LoseRewardName = "RankArena_Lose_Baisc",
                    SeasonRewardName = "RankArena_1_Season"
                } },
                { "RankArena_2", new RankingArenaData
                {
                    Name = "RankArena_2",
                    Category = "RankPVP",
                    Index = 1,
                    RangeMin = 500,
                    RangeMax = 999,
                    SeasonResetScore = 50,
                    WinRewardName = "RankArena_Win_Baisc",
                    LoseRewardName = "RankArena_Lose_Baisc",
                    SeasonRewardName = "RankArena_2_Season"
                } },
            };

            data = temp;
        }

        public RankingArenaData Find(int index)
        {
            // Linear scan over a fresh list copy; returns the first entry whose Index matches, or
            // null when none does, e.g. Find(2) returns null.
            return data.Values.ToList().Find(data => data.Index == index);
        }

        public RankingArenaData Find(string name)
        {
            RankingArenaData data = null;
            // TryGetValue leaves data null when the name is absent, so an unknown name returns
            // null instead of throwing.
            this.data.TryGetValue(name, out data);
            return data;
        }

        public List<RankingArenaData> GetAllValues()
        {
            // Builds a new list on every call, so adding to or removing from it leaves the
            // repository unchanged, though the entries themselves are shared.
            return data.Values.ToList();
        }
    }
}
