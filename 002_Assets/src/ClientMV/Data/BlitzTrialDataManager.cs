/*
 * Tracks Blitz Trial stages: a static table keyed by operation ID, loaded from encoded JSON, plus
 * opponent decks, a reset date and a resettable flag copied from StoryModule's Blitz Trial row.
 * InitStage and ResetStage both end by copying that row in and calling LoadProgress, which gives
 * each stage a Cleared, ToClear or NotCleared state. BlitzTrialDataDecks stays unset until one of
 * those two has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.UI;
using EvtaRel;
using EvtaRel.Duel;
using Melvezo;
using IxmeZa;
using SELRINOR.Network;
using Newtonsoft.Json;
using ClientMV.Protocol;
using EpochDateBorder = EvtaRel.EpochDateBorder;
using DuelType = EvtaRel.Duel.DuelType;

namespace ClientMV.Data
{
    public class BlitzTrialData : OperationData
    {
    }
    public class BlitzTrialDataManager
    {
        private readonly string blitzTrialDataPath = "Data/BlitzTrialData";
        public readonly Dictionary<int, BlitzTrialData> BlitzTrialDataTable;
        public EpochDate<EpochDateBorder.BorderTrial> ResetDate { get; private set; }
        public bool IsResettable { get; private set; }
        /// <summary>
        /// Opponent list parsed from the row's opponentDecks JSON; the stage with Number n uses
        /// entry n - 1.
        /// </summary>
        public List<TrialOpponent> BlitzTrialDataDecks { get; private set; }

        public BlitzTrialDataManager()
        {
            BlitzTrialDataTable = BundleResources.LoadEncodedJson<Dictionary<int, BlitzTrialData>>(blitzTrialDataPath);
        }

        public BlitzTrialData GetBlitzTrialDataByID(int operationID)
        {
            return BlitzTrialDataTable[operationID];
        }
        
        public int GetLastStageID()
        {
            // Orders by ID and takes the last, so the result is the highest ID; an empty table
            // makes Last throw.
            return BlitzTrialDataTable.Values.OrderBy(x => x.ID).Last().ID;
        }
        
        public int GetOpponentLevel(string userName)
        {
            return BlitzTrialDataDecks.Find(opponent => opponent.userName == userName).level;
        }
        
        public DeckInfo GetDeckInfo(string userName)
        {
            // Each opponent's deck is stored as a JSON string and is parsed into a new DeckInfo on
            // every call.
            return JsonConvert.DeserializeObject<DeckInfo>(BlitzTrialDataDecks.Find(opponent => opponent.userName == userName).deck);
        }

        public void LoadProgress()
        {
            foreach (var blitzTrial in BlitzTrialDataTable)
            {
                // Stage numbers start at 1, so the stage with Number 1 takes the first opponent's
                // userName.
                blitzTrial.Value.UserName = BlitzTrialDataDecks[blitzTrial.Value.Number - 1].userName;
            }
            
            int maxClearOperation = 0;
            StoryHistoryModule.GetMaxFinishedQuery GetMaxFinishedQuery = new StoryHistoryModule.GetMaxFinishedQuery(DuelType.BlitzTrial, StageDifficulty.Normal);

            // If the finished-stage query fails, maxClearOperation stays 0 and the first table
            // entry is marked ToClear directly.
            if (GetMaxFinishedQuery.Query(null))
            {
                maxClearOperation = GetMaxFinishedQuery.LastID;
            }
            else
            {
                BlitzTrialDataTable.First().Value.ClearData.State = StageState.ToClear;
            }

            bool isSet = false;

            // Walks the table in enumeration order. A stage with ID at or below the highest
            // finished ID is Cleared, the first one past it is ToClear, and the rest are
            // NotCleared. Example: IDs 1 to 5 with LastID 3 gives 1 to 3 Cleared, 4 ToClear and 5
            // NotCleared.
            foreach (var blitzTrial in BlitzTrialDataTable)
            {
                if (blitzTrial.Value.ID <= maxClearOperation)
                {
                    blitzTrial.Value.ClearData.State = StageState.Cleared;
                    continue;
                }
                
                if(!isSet)
                {
                    blitzTrial.Value.ClearData.State = StageState.ToClear;
                    isSet = true;
                }
                else
                {
                    blitzTrial.Value.ClearData.State = StageState.NotCleared;
                }
            }
        }

        public void InitStage(Action callback)
        {
            var storyModule = GameSystem.FindModule<StoryModule>();
            var serverDataModule = GameSystem.FindModule<ServerDataModule>();
            // The timezone offset is read once, before the closure is built, and the closure
            // reuses it whenever it runs.
            TimezoneOffset timezoneOffset = serverDataModule.User.Account.TryRead().timezoneOffset;
            
            var action = new Action(() =>
            {
                var row = storyModule.GetBlitzTrialInfo();
                BlitzTrialDataDecks = JsonConvert.DeserializeObject<List<TrialOpponent>>(row.opponentDecks);
                ResetDate = row.resetDate;
                // Resettable when today's trial-border date, taken from the current UTC time in
                // the user's timezone, differs from the stored reset date.
                IsResettable = EpochDate<EpochDateBorder.BorderTrial>.FromTimestamp(DrasaBex.Timestamp
                    .FromDateTime(DateTime.UtcNow, DrasaBex.Timezone.UTC), timezoneOffset) != row.resetDate;
                LoadProgress();
            });

            // Appending the callback makes it run after the fields and stage states have been
            // refreshed.
            action += callback;

            var blitztrialRow = storyModule.GetBlitzTrialInfo();

            // With no row yet, the chained action is handed to ResetBlitzTrial; otherwise the
            // existing row is applied at once and callback runs synchronously.
            if (blitztrialRow == null)
            {
                storyModule.ResetBlitzTrial(action);
            }
            else
            {
                BlitzTrialDataDecks = JsonConvert.DeserializeObject<List<TrialOpponent>>(blitztrialRow.opponentDecks);
                ResetDate = blitztrialRow.resetDate;
                IsResettable = EpochDate<EpochDateBorder.BorderTrial>.FromTimestamp(DrasaBex.Timestamp
                    .FromDateTime(DateTime.UtcNow, DrasaBex.Timezone.UTC), timezoneOffset) !=
                               blitztrialRow.resetDate;
                LoadProgress();
                callback();
            }
        }

        public void ResetStage(Action callback)
        {
            var serverDataModule = GameSystem.FindModule<ServerDataModule>();
            TimezoneOffset timezoneOffset = serverDataModule.User.Account.TryRead().timezoneOffset;
            var storyModule = GameSystem.FindModule<StoryModule>();

            var action = new Action(() =>
            {
                var row = storyModule.GetBlitzTrialInfo();
                BlitzTrialDataDecks = JsonConvert.DeserializeObject<List<TrialOpponent>>(row.opponentDecks);
                ResetDate = row.resetDate;
                IsResettable = EpochDate<EpochDateBorder.BorderTrial>.FromTimestamp(DrasaBex.Timestamp
                    .FromDateTime(DateTime.UtcNow, DrasaBex.Timezone.UTC), timezoneOffset) != row.resetDate;
                LoadProgress();
            });

            action += callback;
            // Always goes through ResetBlitzTrial, even when a row exists, and passes the chained
            // action, which rereads the row.
            storyModule.ResetBlitzTrial(action);
        }
    }
}
