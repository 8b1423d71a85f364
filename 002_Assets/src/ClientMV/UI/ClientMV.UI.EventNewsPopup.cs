/*
 * A popup that lists the current event news items in a scroll view. Awake makes the background tap
 * and the close button both close the popup with a confirm sound, and prepares the scroll rect.
 * Initialize fills the list and opens the popup, so it must run after Awake. Items that link to an
 * event quest group get progress counts and a new mark from the user's server quest rows. Other
 * items carry only the news data.
 */
using System.Collections.Generic;
using System.Linq;
using ClientMV.Protocol;
using ClientMV.Sound;
using ClientMV.UI;
using EvtaRel;
using EvtaRel.Data;
using Melvezo;
using SELRINOR.Network;
using DrasaBex;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    using static ClientMV.Data.DB;
    public class EventNewsPopup : BasePopup
    {
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;

        [SceneObject("./ScrollRect")]
        private MVScrollRect scrollRect;

        [SceneObject("./Button_Close")]
        private Button closeButton;

        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(() =>
            {
                Close();
                SoundModule.PlayUISound(UISound.Confirm, gameObject);
            });

            closeButton.onClick.AddListener(() =>
            {
                Close();
                SoundModule.PlayUISound(UISound.Confirm, gameObject);
            });

            scrollRect.Init();
        }

        public void Initialize()
        {
            var serverData = GameSystem.FindModule<ServerDataModule>();
            var eventNewsMod = GameSystem.FindModule<EventNewsModule>();
            var eventNewsItems = eventNewsMod.GetEventNewsItems();

            var dataList = new List<EventNewsScrollData>();

            foreach (var eventNewsItem in eventNewsItems)
            {
                var link = eventNewsItem.LinkTarget;

                // Only links that name a quest group get progress data. Any other link leaves
                // ClearCount and MaxCount unset, and the scroll item then hides its gauge.
                if (EventQuestDataRepository.EventQuestGroupDatas.ContainsKey(link))
                {
                    var isNewMark = false;
                    var linkedQuests = EventQuestDataRepository.EventQuestDatas.Values.Where(x => x.Group == link).ToList();

                    foreach (var linkedQuest in linkedQuests)
                    {
                        var clearCount = 0;
                        var objectiveCount = linkedQuest.ObjectiveDatas.Count;

                        // Counts the objectives whose server row shows progress at or above its
                        // limit. An objective with no row does not count.
                        for (var objectiveIndex = 0; objectiveIndex < objectiveCount; objectiveIndex++)
                        {
                            var objectiveKey = new QuestKey(QuestType.Mission, linkedQuest.Name, objectiveIndex);
                            var objectiveQuestRow = serverData.User.Quest.ReadByKey(objectiveKey);

                            if (objectiveQuestRow != null && objectiveQuestRow.progress >= objectiveQuestRow.limit)
                            {
                                clearCount++;
                            }
                        }

                        // A quest with no objectives also passes this check, because 0 equals 0.
                        if (clearCount == objectiveCount)
                        {
                            var rewardKey = new QuestKey(QuestType.Quest, linkedQuest.Name, 0);
                            var rewardQuestRow = serverData.User.Quest.ReadByKey(rewardKey);
                            // The mark shows only when a fully cleared quest has a row that is not
                            // rewarded yet. The loop stops at the first such quest, so a later
                            // cleared and already rewarded quest cannot turn the mark off again.
                            isNewMark = rewardQuestRow != null ? !rewardQuestRow.rewarded : false; 

                            if (isNewMark)
                            {
                                break;
                            }
                        }
                    }

                    // Without a group row, the gauge shows 0 out of the number of linked quests,
                    // for example 0/3 for three quests. With a row, the row's progress and limit
                    // are used.
                    var maxCount = linkedQuests.Count;
                    var groupQuestKey = new QuestKey(QuestType.QuestGroup, link, 0);
                    var groupQuestRow = serverData.User.Quest.ReadByKey(groupQuestKey);

                    dataList.Add(new EventNewsScrollData
                    {
                        EventNewsData = eventNewsItem,
                        ClearCount = groupQuestRow == null ? 0 : groupQuestRow.progress,
                        MaxCount = groupQuestRow == null ? maxCount : groupQuestRow.limit,
                        IsNewMark = isNewMark
                    });
                }
                else
                {
                    // ClearCount and MaxCount stay null here, which is what makes the scroll item
                    // hide its progress bar.
                    dataList.Add(new EventNewsScrollData
                    {
                        EventNewsData = eventNewsItem,
                    });
                }
            }

            scrollRect.SetData(dataList);
            Open();
        }
    }
}
