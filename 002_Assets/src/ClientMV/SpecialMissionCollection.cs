/*
 * Drives the special-mission reward popup: on request it shows the popup, then fills a
 * card-collection panel and a star panel for the chapter, each tied to a collection keyed by
 * difficulty, kind and chapter number. A reward request from either panel's gauge goes to the
 * server through RPCModule. On success, the collection reward mail is shown in a modal, the
 * chapter is looked up again by its index, the matching panel is rebuilt from the updated server
 * data, and a red-dot refresh is dispatched. Failures are only logged.
 */
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI.SpecialMission;
using Melvezo;
using SELRINOR.Network;
using System.Linq;

namespace ClientMV
{
    using static ClientMV.Data.DB;
    class SpecialMissionCollection : Module
    {
        /// <summary>
        /// These dependencies are assigned through injection. Nothing here checks them for null, so
        /// they must be set before any handler runs.
        /// </summary>
        [Injection]
        private ServerDataModule serverData = null;
        [Injection]
        private CardModule cardModule = null;
        [Injection]
        private StoryHistoryModule storyModule = null;

        [Handler]
        void OnHandle(SpecialMissionUI.SpecialMissionRewardPopupCall msg)
        {
            // Show is dispatched before the two panel Initialize messages, and all three are built
            // from the same chapter data.
            new SpecialMissionRewardPopup.Show() { ChapterData = msg.ChapterData }.Dispatch();
            InitializeCardRewardUI(msg.ChapterData);
            InitializeSubMissionRewardUI(msg.ChapterData);
        }

        [Handler]
        void OnHandle(SpecialMissionCollectionGauge.RequestReward msg)
        {
            // Only the two special-mission collection kinds have a reward request. Any other type
            // is logged and nothing is sent to the server.
            switch (msg.CollectionType)
            {
                case CollectionType.SpecialCard:
                    {
                        ReceiveCardCollectingCompletionRewardFromServer(msg.Key, msg.ChapterIndex);
                        break;
                    }
                case CollectionType.SpecialStar:
                    {
                        ReceiveStarCollectingCompletionRewardFromServer(msg.Key, msg.ChapterIndex);
                        break;
                    }
                default:
                    {
                        Trace.Error("올바르지않은 CollectionType 입니다. " + msg.CollectionType);
                        break;
                    }
            }
        }

        private void InitializeCardRewardUI(SpecialMissionChapterData chapterData)
        {
            // Collection
            var collectionKey = chapterData.Difficulty + "Card_" + chapterData.ChapterNumber;
            // The key is the difficulty name, then "Card_", then the chapter number; VeryHard
            // chapter 3 gives "VeryHardCard_3". The dictionary indexer throws if the collection
            // table has no such entry.
            var collectionProduct = CollectionDataRepository.CollectionDictionary[collectionKey];
            var rewardData = collectionProduct.Rewards;
            // ReadByKey can return null, which CollectionModule treats as nothing claimed yet, and
            // the row is passed on as is.
            var collectionRow = serverData.User.ProgressRewardRow.ReadByKey(collectionKey);

            new CardRewardUI.Initailize
            {
                // HaveCardNameList keeps, in list order, the names whose GetCard lookup is
                // non-null, so it is always a subset of CollectionCardNameList.
                Key = collectionKey,
                ChapterIndex = chapterData.Index,
                CollectionCardNameList = collectionProduct.CardNameList,
                HaveCardNameList = collectionProduct.CardNameList.FindAll(x => cardModule.GetCard(x) != null),
                Rewards = rewardData,
                CollectionRow = collectionRow,
                RewardImage = collectionProduct.CompleteProductImage,
            }.Dispatch();
        }

        private void InitializeSubMissionRewardUI(SpecialMissionChapterData chapterData)
        {
            // Star 구하기
            int i = 0, total = 0;

            // Each mission adds its sub-quest clear count to ClearCount and a fixed 3 to
            // TotalCount. Four missions cleared 3, 2, 0 and 1 times give ClearCount 6 out of
            // TotalCount 12.
            foreach (var mission in chapterData.Missions)
            {
                i += storyModule.GetSubQuestClearCount(mission.ID);
                total += 3;
            }

            // Collection
            var collectionKey = chapterData.Difficulty + "Star_" + chapterData.ChapterNumber;
            // This is the same lookup as the card panel but with "Star_", so VeryHard chapter 3
            // gives "VeryHardStar_3".
            var collectionProduct = CollectionDataRepository.CollectionDictionary[collectionKey];
            var rewardData = collectionProduct.Rewards;
            var collectionRow = serverData.User.ProgressRewardRow.ReadByKey(collectionKey);
            new SubMissionRewardUI.Initialize
            {
                Key = collectionKey,
                ChapterIndex = chapterData.Index,
                StageDifficulty = chapterData.Difficulty,
                ClearCount = i,
                TotalCount = total,
                Rewards = rewardData,
                CollectionRow = collectionRow,
                RewardImage = collectionProduct.CompleteProductImage
            }.Dispatch();
        }

        private void ReceiveCardCollectingCompletionRewardFromServer(string requestRewardKey, int chapterIndex)
        {
            var rpcModule = GameSystem.FindModule<RPCModule>();
            // On success, the reward modal opens first. The chapter is then re-read by Index and
            // the card panel rebuilt, so it reads the server's updated progress row, and the
            // red-dot refresh comes last. The failure callback only logs and leaves the panel as
            // it was.
            rpcModule.Collection.ReceiveCardRewardAsync(requestRewardKey,
                result =>
                {
                    ShowReceiveRewardResult();
                    var specialMissionData = GetSpecialMissionChapterDataFromDB(chapterIndex);
                    InitializeCardRewardUI(specialMissionData);
                    new ReddotMessage.UpdateSpecialOpsReddotCall().Dispatch();
                }
                , result =>
                {
                    Trace.Error("ReceiveRewardAsync is Failed: " + result.msg);
                });
        }

        private void ReceiveStarCollectingCompletionRewardFromServer(string requestRewardKey, int chapterIndex)
        {
            var rpcModule = GameSystem.FindModule<RPCModule>();
            // Unlike the card request, the star request also sends the chapter index, as a string,
            // and success rebuilds the star panel instead.
            rpcModule.Collection.ReceiveStarRewardAsync(requestRewardKey, chapterIndex.ToString(),
                result =>
                {
                    ShowReceiveRewardResult();
                    var specialMissionData = GetSpecialMissionChapterDataFromDB(chapterIndex);
                    InitializeSubMissionRewardUI(specialMissionData);
                    new ReddotMessage.UpdateSpecialOpsReddotCall().Dispatch();
                }
                , result =>
                {
                    Trace.Error("ReceiveRewardAsync is Failed: " + result.msg);
                });
        }

        private void ShowReceiveRewardResult()
        {
            // The same "COLLECTION_REWARD" key both fetches the reward mail data and labels the
            // modal that displays it.
            var rewardMailDataList = PopRewardMailDataFromMailModule("COLLECTION_REWARD");
            new ClientMV.UI.Modal.ModalModule.OpenMailRewardCall { RewardKey = "COLLECTION_REWARD", RewardDataList = rewardMailDataList }.Dispatch();
        }

        private System.Collections.Generic.List<UI.MailRewardData> PopRewardMailDataFromMailModule(string key)
        {
            var mailModule = GameSystem.FindModule<MailModule>();
            // Passes 1 as the second argument of PopRewards, and the returned list goes to the
            // modal unchanged.
            return mailModule.PopRewards(key, 1);
        }

        private SpecialMissionChapterData GetSpecialMissionChapterDataFromDB(int chapterIndex)
        {
            // Searches all chapters linearly by their Index field rather than by dictionary key;
            // List.Find returns null when no chapter has that index.
            return SpecialMissionDataManager.ChapterDataTable.Values.ToList().Find(data => data.Index == chapterIndex);
        }
    }
}
