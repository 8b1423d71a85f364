/*
 * Opens the event quest screen for one event news item and handles its reward claims. On
 * registration it looks up the quest group named by the item's LinkTarget and builds the quest
 * rows from static quest data and the user's server quest rows. It then sends an initialize
 * message to the event quest UI. The two request handlers claim rewards, one for the whole group
 * and one for a single quest. Each applies the returned user patch, opens a mail reward modal for
 * the popped reward mail, replies with success and asks AlertGoalModule to delete the matching
 * key. The injected serverData field must be filled before OnRegistered runs, because every step
 * reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Protocol;
using ClientMV.UI;
using ClientMV.UI.Modal;
using EvtaRel;
using Melvezo;
using SELRINOR.Network;

namespace ClientMV
{
    using static ClientMV.Data.DB;
    public class EventQuestSceneModule : Module
    {
        [Injection]
        private ServerDataModule serverData;

        /// <summary>
        /// News item given at construction. Its LinkTarget serves as the group data key, the group
        /// quest key and the argument of the group completion call.
        /// </summary>
        private EventNewsItem eventData;

        public EventQuestSceneModule(EventNewsItem eventData_)
        {
            eventData = eventData_;
        }

        public override void OnRegistered()
        {
            var linkTarget = eventData.LinkTarget;
            // Indexer lookup, so it assumes LinkTarget is a key of EventQuestGroupDatas.
            var groupData = DB.EventQuestDataRepository.EventQuestGroupDatas[linkTarget];

            // The group's server row uses type QuestGroup, the group name and index 0.
            var groupQuestKey = new QuestKey(QuestType.QuestGroup, linkTarget, 0);
            var groupQuestRow = serverData.User.Quest.ReadByKey(groupQuestKey);

            // IsReceive is false when the user has no group row yet.
            new EventQuestUI.Initialize
            {
                EventNewsData = eventData,
                ScrollDataList = GetEvenQuestScrollDataList(eventData),
                RewardData = groupData.ProductDatas,
                IsReceive = groupQuestRow == null ? false : groupQuestRow.rewarded
            }.Dispatch(null);
        }

        /// <summary>
        /// Claims the reward for the whole group named by LinkTarget.
        /// </summary>
        [RequestHandler]
        private void Handler(EventQuestUI.ReceiveReward msg)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.Quest.CompleteQuestEventAsync(eventData.LinkTarget, result =>
            {
                // The patch is applied first so that server data shows the completion before the
                // modal and the alert call run.
                serverData.ApplyPatch(result.userPatch);

                // Both handlers use the same mail key, so the reward mail from either claim is
                // read from the same place.
                string key = "EVENT_QUEST_REWARD";
                var mailModule = GameSystem.FindModule<MailModule>();
                var rewardList = mailModule.PopRewardMail(key);
                var openMailRewardCall = new ModalModule.OpenMailRewardCall
                {
                    RewardKey = key,
                    RewardDataList = rewardList
                };
                openMailRewardCall.Dispatch(null);

                // Success and the reply are set only in the success callback; the error callback
                // only writes a trace.
                msg.Success = true;
                msg.Reply();
                    
                // For the group claim, the alert key is the group name (LinkTarget).
                new AlertGoalModule.DeleteKeyCall
                {
                    Name = eventData.LinkTarget
                }.Dispatch(null);
            }, err => {
                Trace.Error("CompleteQuestAsync is Failed" + err.msg);
            });
        }

        /// <summary>
        /// Claims the reward of one quest, identified by msg.Name.
        /// </summary>
        [RequestHandler]
        private void Handler(EventQuestScrollItem.ReceiveReward msg)
        {
            var rpc = GameSystem.FindModule<RPCModule>();
            rpc.Quest.CompleteQuestAsync(msg.Name, result => {
                serverData.ApplyPatch(result.userPatch);

                string key = "EVENT_QUEST_REWARD";
                var mailModule = GameSystem.FindModule<MailModule>();
                var rewardList = mailModule.PopRewardMail(key);
                var openMailRewardCall = new ModalModule.OpenMailRewardCall
                {
                    RewardKey = key,
                    RewardDataList = rewardList
                };
                openMailRewardCall.Dispatch(null);

                msg.Success = true;
                msg.Reply();

                // Only the per-quest claim sends EventQuestUI.Update, so the list can show the
                // changed received state.
                new EventQuestUI.Update().Dispatch(null);
                    
                // Here the alert key is the quest name rather than the group name.
                new AlertGoalModule.DeleteKeyCall
                {
                    Name = msg.Name
                }.Dispatch(null);
            }, err =>
            {
                Trace.Error("CompleteQuestAsync is Failed" + err.msg);
            });
        }

        /// <summary>
        /// Builds one scroll entry per quest whose Group equals the news item's LinkTarget.
        /// Unrewarded quests come first, in repository order, and rewarded ones are appended after
        /// them. For example, quests A (rewarded), B and C end up ordered B, C, A. ID is taken from
        /// dataList.Count, which counts only the unrewarded entries added so far. In that example A
        /// gets ID 0, B gets 0 and C gets 1.
        /// </summary>
        private List<EventQuestScrollData> GetEvenQuestScrollDataList(EventNewsItem newsData)
        {
            var dataList = new List<EventQuestScrollData>();
            var receiveList = new List<EventQuestScrollData>();

            var questDatas = DB.EventQuestDataRepository.EventQuestDatas;
            var linkedQuests = questDatas.Values.Where(x => x.Group == newsData.LinkTarget).ToList();
            foreach (var linkedQuest in linkedQuests)
            {
                var scrollData = new EventQuestScrollData
                {
                    Name = linkedQuest.Name,
                    EventQuestUIData = new EventQuestUIData
                    {
                        ID = dataList.Count,
                        TitleKey = linkedQuest.TitleKey,
                        CommentKey = linkedQuest.DescKey,
                        RewardList = linkedQuest.ProductDatas,
                    }
                };

                // Objective index i follows the order of ObjectiveDatas and matches the index of
                // the Mission quest key for that objective.
                foreach (var objectiveData in linkedQuest.ObjectiveDatas)
                {
                    var index = scrollData.ObjectiveDataList.Count;

                    var objectiveKey = new QuestKey(QuestType.Mission, linkedQuest.Name, index);
                    var objectiveQuestRow = serverData.User.Quest.ReadByKey(objectiveKey);

                    var descFormat = MissionObjectiveDataRepository.GetObjectiveDesc(objectiveData.Type);
                    var target = MissionTargetDataRepository.GetTargetDesc(objectiveData.Type, objectiveData.Target);
                    var condition = MissionTargetDataRepository.GetConditionDesc(objectiveData.Type, objectiveData.Condition);

                    // The format receives the required count as {0}, the target text as {1} and
                    // the condition text as {2}.
                    var description = string.Format(descFormat, objectiveData.Count, target, condition);

                    // With a server row, the row's limit is the maximum and progress is clamped to
                    // it, so progress 7 with limit 5 shows 5/5. Without a row, the maximum comes
                    // from static data and progress is 0.
                    var maxCount = objectiveQuestRow != null ? objectiveQuestRow.limit : objectiveData.Count;
                    var progressCount = objectiveQuestRow != null ? Math.Min(objectiveQuestRow.progress, maxCount) : 0;

                    scrollData.ObjectiveDataList.Add(new EventQuestObjectiveUIData
                    {
                        ID = index,
                        DescriptionKey = description,
                        ProgressCount = progressCount,
                        MaxCount = maxCount
                    });
                }
                

                var questKey = new QuestKey(QuestType.Quest, linkedQuest.Name, 0);
                var questRow = serverData.User.Quest.ReadByKey(questKey);

                // A quest with no server row counts as not yet rewarded.
                scrollData.IsReceive = questRow != null ? questRow.rewarded : false;
                
                if (scrollData.IsReceive)
                {
                    receiveList.Add(scrollData);
                }
                else
                {
                    dataList.Add(scrollData);
                }
            }

            // Rewarded quests go to the end of the list.
            dataList.AddRange(receiveList);

            return dataList;
        }
    }
}
