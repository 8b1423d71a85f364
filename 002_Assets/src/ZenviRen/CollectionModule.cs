/*
 * Answers whether the player has collection rewards left to claim by comparing progress against
 * reward thresholds. Card collections measure progress as owned cards from the collection's card
 * list. Star collections sum the stars earned on a special-mission chapter's stages, read from
 * stage history. With no progress row, the goal is the first threshold; with a row, IsAcquirable
 * compares progress against the next threshold after the last one claimed.
 */
using System.Collections.Generic;
using System.Linq;
using ZenviRen.Data;
using ClientMV;
using ClientMV.Data;
using ClientMV.Protocol;
using UnityEngine;
using Melvezo;
using Enumerable = System.Linq.Enumerable;

namespace ZenviRen
{
    using static ClientMV.Data.DB;
    public class CollectionModule : Module
    {
        /// <summary>
        /// These dependencies are assigned through injection and are read without null checks.
        /// </summary>
        [Injection]
        private SELRINOR.Network.ServerDataModule serverData = null;
        [Injection]
        private CardModule cardModule = null;

        public CollectionModule()
        {
        }

        public int? GetCollectionProgress(string key)
        {
            // Progress is the number of distinct names found both in the collection list and among
            // owned cards, since Intersect removes duplicates. A list of A, B and C with owned A,
            // C and D gives 2. An unknown key returns null instead of throwing.
            var datas = CollectionDataRepository.CollectionDictionary;
            if (datas.ContainsKey(key))
            {
                var collectionData = datas[key];
                List<string> collectionProductList = collectionData.CardNameList;
                var allCards = cardModule.GetAllCards().Select(x => x.cardName.RawValue);
                var count = Enumerable.Count(Enumerable.Intersect(collectionProductList, allCards));
                return count;
            }

            return null;
        }

        public bool HasNotReceivedCardBookReward()
        {
            // Checks the team, minion and season card collections and stops at the first one with
            // a claimable reward. Special-mission collections are not included here.
            return (HasNotReceivedCardReward(CollectionType.TeamCard)
                || HasNotReceivedCardReward(CollectionType.Minion)
                || HasNotReceivedCardReward(CollectionType.SeasonCard));
        }

        public bool HasNotReceivedCardReward(CollectionType type)
        {
            var collectionDatas = CollectionDataRepository.CollectionDictionary.Values;
            // Returns true at the first collection of this type with a claimable reward; a type
            // with no collections returns false.
            foreach (var collectionData in collectionDatas.Where(x => x.Type == type))
            {
                if (collectionData.Type == CollectionType.SpecialCard)
                {
                    // Only SpecialCard collections pass through these gates. The flag name uses
                    // the text after the last underscore of the collection name, so
                    // "VeryHardCard_3" checks "SpecialMission3".
                    var cardName = collectionData.Name.Split('_').Last();
                    // SpecialMission 오픈 여부
                    if (Melvezo.FeatureMatrix.Get("SpecialMission" + cardName) != FeatureMatrix.Value.Open)
                        continue;

                    // SpecialMission 언락 여부
                    var unlockQuery = new UnlockMessage.IsAvailableProgressQuery(collectionData.UnlockKey);
                    // A collection is skipped only when the query is answered and reports it
                    // unavailable. If Query returns false, this check does not block it.
                    if (unlockQuery.Query() && !unlockQuery.IsAvailable)
                        continue;

                    // VeryHard Special Mission 언락 여부
                    if (collectionData.Name.StartsWith(StageDifficulty.VeryHard.ToString()))
                    {
                        // VeryHard collections also need their own flag and a second unlock query,
                        // whose key swaps "SpecialMissionVeryHard" for
                        // "SpecialMissionVeryHardButton".
                        if (Melvezo.FeatureMatrix.Get("SpecialMissionVeryHard") != FeatureMatrix.Value.Open)
                            continue;

                        var newUnlockKey = collectionData.UnlockKey.Replace("SpecialMissionVeryHard", "SpecialMissionVeryHardButton");
                        var newUnlockQuery = new UnlockMessage.IsAvailableProgressQuery(newUnlockKey);
                        if (newUnlockQuery.Query() && !newUnlockQuery.IsAvailable)
                            continue;
                    }
                }
                // Counted with FindAll, so a name listed twice counts twice. The row branch below
                // uses the Intersect count from GetCollectionProgress instead.
                var collectionProductList = collectionData.CardNameList.FindAll(x => cardModule.GetCard(x) != null);
                var progressRow = serverData.User.ProgressRewardRow.ReadByKey(collectionData.Name);
                if (progressRow == null)
                {
                    // Without a row nothing has been claimed, so the goal is period if it is set,
                    // otherwise max; a period of 5 gives a goal of 5.
                    var goalCount = collectionData.Rewards.period ?? collectionData.Rewards.max;
                    if (collectionProductList.Count >= goalCount)
                        return true;
                }
                else
                {
                    // With a row, progress is recomputed from the row's name; Value throws if that
                    // name is not a key in the collection dictionary.
                    var progress = GetCollectionProgress(progressRow.name);
                    var isAcquirable = IsAcquirable(progressRow, collectionData.Rewards, progress.Value);
                    if (isAcquirable)
                        return true;
                }
            }
            return false;
        }

        public bool HasNotReceivedStarReward()
        {
            var results = serverData.User.StageHistory.ReadAll();
            var specialMissionReferenceDataTable = SpecialMissionDataManager.ChapterDataTable;
            // Checks every chapter regardless of difficulty, feature flag or unlock state, and
            // returns true at the first whose star collection has a claimable reward.
            foreach (var pageData in specialMissionReferenceDataTable.Values)
            {
                var minStageId = pageData.MissionIDFrom;
                var maxStageId = pageData.MissionIDTo;

                // Stage ids are parsed as integers and kept when they fall within MissionIDFrom to
                // MissionIDTo inclusive. Each kept stage adds 0 to 3 stars. int.Parse throws on
                // any non-numeric stage id in the history, even one outside this chapter.
                var specialMissionStageHistories = results.Where(x => minStageId <= int.Parse(x.stageId) && int.Parse(x.stageId) <= maxStageId);
                var count = specialMissionStageHistories.Sum(x => CountStar(x));

                var collectionKey = pageData.Difficulty + "Star_" + pageData.ChapterNumber;
                var collectionData = CollectionDataRepository.CollectionDictionary[collectionKey];
                var progressRow = serverData.User.ProgressRewardRow.ReadByKey(collectionKey);
                if (progressRow == null)
                {
                    var goalCount = collectionData.Rewards.period ?? collectionData.Rewards.max;
                    if (count >= goalCount)
                        return true;
                }
                else
                {
                    var isAcquirable = IsAcquirable(progressRow, collectionData.Rewards, count);
                    if (isAcquirable)
                        return true;
                }
            }
            return false;
        }

        public bool HasNotReceivedCardReward(int chapterIndex)
        {
            // Here chapterIndex is the dictionary key of ChapterDataTable, and a missing key
            // throws.
            var stageDifficulty = SpecialMissionDataManager.ChapterDataTable[chapterIndex];
            var collectionKey = stageDifficulty.Difficulty + "Card_" + stageDifficulty.ChapterNumber;
            var collectionData = CollectionDataRepository.CollectionDictionary[collectionKey];
            // This per-chapter check applies no feature flag or unlock gate.
            var collectionProductList = collectionData.CardNameList.FindAll(x => cardModule.GetCard(x) != null);
            var progress = collectionProductList.Count;
            var progressRow = serverData.User.ProgressRewardRow.ReadByKey(collectionData.Name);
            if (progressRow == null)
            {
                var goalCount = collectionData.Rewards.period ?? collectionData.Rewards.max;
                if (progress >= goalCount)
                    return true;
            }
            else
            {
                var isAcquirable = IsAcquirable(progressRow, collectionData.Rewards, progress);
                if (isAcquirable)
                    return true;
            }
            return false;
        }

        public bool HasNotReceivedStarReward(int chapterIndex)
        {
            // Runs the same star count and threshold test as the parameterless version, but for
            // one chapter only.
            var results = serverData.User.StageHistory.ReadAll();
            var specialMissionData = SpecialMissionDataManager.ChapterDataTable[chapterIndex];
            var minStageId = specialMissionData.MissionIDFrom;
            var maxStageId = specialMissionData.MissionIDTo;

            var specialMissionStageHistories = results.Where(x => minStageId <= int.Parse(x.stageId) && int.Parse(x.stageId) <= maxStageId);
            var count = specialMissionStageHistories.Sum(x => CountStar(x));
            
            var collectionKey = specialMissionData.Difficulty + "Star_" + specialMissionData.ChapterNumber;
            var collectionData = CollectionDataRepository.CollectionDictionary[collectionKey];
            var progressRow = serverData.User.ProgressRewardRow.ReadByKey(collectionKey);
            if (progressRow == null)
            {
                var goalCount = collectionData.Rewards.period ?? collectionData.Rewards.max;
                if (count >= goalCount)
                    return true;
            }
            else
            {
                var isAcquirable = IsAcquirable(progressRow, collectionData.Rewards, count);
                if (isAcquirable)
                    return true;
            }
            return false;
        }

        public bool HasNotReceivedSpecialMissionReward(StageDifficulty difficulty)
        {
            var specialMissionReferenceDataTable = SpecialMissionDataManager.ChapterDataTable.Values;
            foreach (var pageData in specialMissionReferenceDataTable.Where(x => x.Difficulty == difficulty))
            {
                // The flag name uses the chapter number, so chapter 3 checks "SpecialMission3".
                if (Melvezo.FeatureMatrix.Get("SpecialMission" + pageData.ChapterNumber) != FeatureMatrix.Value.Open)
                    continue;

                var cardCollectionkey = pageData.Difficulty + "Card_" + pageData.ChapterNumber;
                var cardCollectionData = CollectionDataRepository.CollectionDictionary[cardCollectionkey];
                var unlockQuery = new UnlockMessage.IsAvailableProgressQuery(cardCollectionData.UnlockKey);
                // If the card collection is unavailable, both the card and the star checks are
                // skipped for this chapter.
                if (unlockQuery.Query() && !unlockQuery.IsAvailable)
                    continue;

                var collectionProductList = cardCollectionData.CardNameList.FindAll(x => cardModule.GetCard(x) != null);
                var progress = collectionProductList.Count;
                var progressRow = serverData.User.ProgressRewardRow.ReadByKey(cardCollectionData.Name);
                if (progressRow == null)
                {
                    var goalCount = cardCollectionData.Rewards.period ?? cardCollectionData.Rewards.max;
                    if (progress >= goalCount)
                        return true;
                }
                else
                {
                    var isAcquirable = IsAcquirable(progressRow, cardCollectionData.Rewards, progress);
                    if (isAcquirable)
                        return true;
                }

                // The star check is reached only when the card collection has nothing to claim.
                var starCollectionKey = pageData.Difficulty + "Star_" + pageData.ChapterNumber;
                var starCollectionData = CollectionDataRepository.CollectionDictionary[starCollectionKey];
                var starUnlockQuery = new UnlockMessage.IsAvailableProgressQuery(starCollectionData.UnlockKey);
                // Because the star check is last, this continue skips only the star check.
                if (starUnlockQuery.Query() && !starUnlockQuery.IsAvailable)
                    continue;

                // The stage history is read again for each chapter that reaches this point.
                var results = serverData.User.StageHistory.ReadAll();
                var minStageId = pageData.MissionIDFrom;
                var maxStageId = pageData.MissionIDTo;
                var specialMissionStageHistories = results.Where(x => minStageId <= int.Parse(x.stageId) && int.Parse(x.stageId) <= maxStageId);
                var count = specialMissionStageHistories.Sum(x => CountStar(x));
                var starProgressRow = serverData.User.ProgressRewardRow.ReadByKey(starCollectionKey);
                if (starProgressRow == null)
                {
                    var goalCount = starCollectionData.Rewards.period ?? starCollectionData.Rewards.max;
                    if (count >= goalCount)
                        return true;
                }
                else
                {
                    var isAcquirable = IsAcquirable(starProgressRow, starCollectionData.Rewards, count);
                    if (isAcquirable)
                        return true;
                }
            }
            return false;
        }

        public bool IsAcquirable(ProgressRewardRow row, ProgressRewardData data, int progress)
        {
            // With lastReward 5, period 5 and max 12, the next threshold is 10. Progress 9 returns
            // false and progress 10 returns true; once nothing remains, the result is false.
            var nextReward = CalcNextReward(row.lastReward, data);
            return nextReward != null && nextReward <= progress;
        }

        private int? CalcNextReward(int lastReward, ProgressRewardData data)
        {
            // Once the last claimed reward reaches max, no threshold remains and null is returned.
            if (data.max <= lastReward)
                return null;
            // The candidates are the period multiples below max, followed by max itself, so period
            // 5 and max 12 give 5, 10 and 12. Without a period, max is the only candidate. First
            // finds a match because max exceeds lastReward at this point.
            var candidates = GenerateMultiple(data.period, data.max).Concat(new[] { data.max });
            var nextReward = candidates.First(x => lastReward < x);
            return nextReward;
        }

        private IEnumerable<int> GenerateMultiple(int? value, int max)
        {
            if (value.HasValue)
            {
                // A lazy iterator that yields period, twice period and so on while the value stays
                // below max; a null period yields nothing.
                var ret = value.Value;
                while (ret < max)
                {
                    yield return ret;
                    ret += value.Value;
                }
            }
        }

        private int CountStar(StageHistoryRow row)
        {
            // The star count is how many of the three flags are true, from 0 to 3.
            var existDictionary = new[] { row.star1, row.star2, row.star3 };
            return existDictionary.Count(x => x);
        }
    }
}
