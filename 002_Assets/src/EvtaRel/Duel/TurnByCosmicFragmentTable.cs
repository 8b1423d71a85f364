/*
 * Holds per-turn weighted tables for each player and draws a count from 0 to 3 from them. Each
 * draw method fetches one row through GetDataByTurn and sums four ratio fields into a total. It
 * then picks a random number below that total and walks the running sum until the number falls
 * under it, so each count is chosen with probability ratio / total. The table can be filled from
 * JSON directly or copied from a JsonSheet.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Data;
using Newtonsoft.Json;

namespace EvtaRel.Duel
{
    public class TurnByCosmicFragmentTable
    {
        /// <summary>
        /// Turns above this one reuse this turn's row.
        /// </summary>
        private const int TABLE_MAX_TURN = 9;

        [JsonConstructor]
        public TurnByCosmicFragmentTable(Dictionary<string, TurnByCosmicFragmentData> ratioTable)
        {
            RatioTable = ratioTable;
        }

        /// <summary>
        /// JsonSheetでネストしているのでこれをもとに変換する
        /// </summary>
        public TurnByCosmicFragmentTable(JsonSheet<string, TurnByCosmicFragmentData> jsonSheetData)
        {
            // Copies every entry of the sheet into a new dictionary keyed the same way, so lookups
            // here go through the plain Dictionary indexer.
            this.RatioTable = new Dictionary<string, TurnByCosmicFragmentData>( );

            var keys = jsonSheetData.Keys;
            foreach (var key in keys)
            {
                this.RatioTable.Add(key, jsonSheetData.Get(key));
            }
        }
        
        /// <summary>
        /// 配置宇宙の欠片の割合
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public Dictionary<string, TurnByCosmicFragmentData> RatioTable { get; set; }

        public int GetFragmentCountByTurn(int turn,PlayerNo playerNo)
        {
            var turnData = GetDataByTurn(turn, playerNo);

            // Example: ratios 10, 20, 30 and 40 give a total of 100; a draw of 25 is not below 10
            // but is below 30, so 1 is returned.
            int totalRatio = turnData.CosmicFragment0Ratio +
                             turnData.CosmicFragment1Ratio +
                             turnData.CosmicFragment2Ratio +
                             turnData.CosmicFragment3Ratio;
            //0割りした時の処置
            if ( 0 >= totalRatio )
            {
                // A row with no positive total falls back to a count of 1 instead of drawing.
                return 1;
            }

            // Next excludes the upper bound, so the draw lies in 0 to totalRatio - 1 and a count
            // whose ratio is 0 can never be chosen.
            int random = new Random( ).Next(0, totalRatio);

            int totalPoint = 0;
            totalPoint += turnData.CosmicFragment0Ratio;
            if ( random < totalPoint )
            {
                return 0;
            }

            totalPoint += turnData.CosmicFragment1Ratio;
            if ( random < totalPoint )
            {
                return 1;
            }

            totalPoint += turnData.CosmicFragment2Ratio;
            if ( random < totalPoint )
            {
                return 2;
            }

            totalPoint += turnData.CosmicFragment3Ratio;
            if ( random < totalPoint )
            {
                return 3;
            }

            // Reached only when every cumulative check fails, which cannot happen while all four
            // ratios are non-negative.
            return 0;
        }

        /// <summary>
        /// Same weighted draw as GetFragmentCountByTurn, using the AllField ratio columns.
        /// </summary>
        public int GetAllFieldFragmentCountByTurn( int turn , PlayerNo playerNo )
        {
            var turnData = GetDataByTurn(turn, playerNo);

            int totalRatio = turnData.AllFieldCosmicFragment0Ratio +
                             turnData.AllFieldCosmicFragment1Ratio +
                             turnData.AllFieldCosmicFragment2Ratio +
                             turnData.AllFieldCosmicFragment3Ratio;
            //0割りした時の処置
            if ( 0 >= totalRatio )
            {
                return 1;
            }

            int random = new Random().Next(0, totalRatio);

            int totalPoint = 0;
            totalPoint += turnData.AllFieldCosmicFragment0Ratio;
            if (random < totalPoint)
            {
                return 0;
            }

            totalPoint += turnData.AllFieldCosmicFragment1Ratio;
            if (random < totalPoint)
            {
                return 1;
            }

            totalPoint += turnData.AllFieldCosmicFragment2Ratio;
            if (random < totalPoint)
            {
                return 2;
            }

            totalPoint += turnData.AllFieldCosmicFragment3Ratio;
            if (random < totalPoint)
            {
                return 3;
            }

            return 0;
        }

        /// <summary>
        /// Same weighted draw, using the turn-start gain ratio columns.
        /// </summary>
        public int GetGainCountByTurn( int turn, PlayerNo playerNo )
        {
            var turnData = GetDataByTurn(turn, playerNo);

            int totalRatio = turnData.TurnStartGainCosmic0Ratio +
                             turnData.TurnStartGainCosmic1Ratio +
                             turnData.TurnStartGainCosmic2Ratio +
                             turnData.TurnStartGainCosmic3Ratio;
            //0割りした時の処置
            if (0 >= totalRatio)
            {
                return 1;
            }

            int random = new Random().Next(0, totalRatio);

            int totalPoint = 0;
            totalPoint += turnData.TurnStartGainCosmic0Ratio;
            if (random < totalPoint)
            {
                return 0;
            }

            totalPoint += turnData.TurnStartGainCosmic1Ratio;
            if (random < totalPoint)
            {
                return 1;
            }

            totalPoint += turnData.TurnStartGainCosmic2Ratio;
            if (random < totalPoint)
            {
                return 2;
            }

            totalPoint += turnData.TurnStartGainCosmic3Ratio;
            if (random < totalPoint)
            {
                return 3;
            }

            return 0;
        }

        /// <summary>
        /// Clamps the turn to 1 through TABLE_MAX_TURN, then appends "A" for Player1 or "B" for any
        /// other player to form the key. Example: turn 12 for Player2 reads "9B", and turn 0 for
        /// Player1 reads "1A". A missing key throws KeyNotFoundException from the dictionary
        /// indexer.
        /// </summary>
        private TurnByCosmicFragmentData GetDataByTurn(int turn,PlayerNo playerNo)
        {
            int index = turn;
            if ( turn > TABLE_MAX_TURN )
            {
                index = TABLE_MAX_TURN;
            }

            if ( turn <= 0 )
            {
                index = 1;
            }

            var playerNoText = playerNo == PlayerNo.Player1 ? "A" : "B";

            return RatioTable[index.ToString() + playerNoText];
        }
    }
}
