/*
 * Drives the horizontal event stage scroller. An Initialize message picks the header text for
 * daily or regular mode and loads the scroll data, and MoveToItem and MoveToItemByIndex messages
 * animate the list to a stage group or a position. Each index change from the scroll rect updates
 * the pagination dots. Once data has been loaded, each change also records a history entry whose
 * action replays that position through MoveToItemByIndex.
 */
using Melvezo;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class EventModeUI : MVUIPartBehaviour
    {
        #region MessageBase
        public class Initialize : Melvezo.MessageBase
        {
            public bool IsDailyEvent;
            public List<IScrollItemData> EventModeScrollDataList;
        }

        public class MoveToItem : Melvezo.MessageBase
        {
            public string StageGroupId;
        }

        public class MoveToItemByIndex : Melvezo.MessageBase
        {
            public int Index;
        }
        #endregion

        #region SceneObject
        [SceneObject("./ChapterCommentText")]
        Text commentText = null;

        [SceneObject("./ScrollRect")]
        MVScrollRect scrollRect = null;

        [SceneObject("./ScrollRect/Content")]
        HorizontalLayoutGroup layoutGroup = null;

        [SceneObject("./ScrollRect/SlotSample")]
        RectTransform slotSample = null;

        [SceneObject("./PagenationGroup")]
        Transform pagenation = null;
        #endregion

        #region private
        /// <summary>
        /// Pagination indicators gathered in Awake, one per child selector under the group; their
        /// count caps how many dots can be shown.
        /// </summary>
        List<StateSelector.StateSelector_V3> pagenationList = null;
        /// <summary>
        /// Stays false until the first Initialize has loaded data, so index changes raised before
        /// then, including any during SetData, add no history entry.
        /// </summary>
        bool isInitedScrollRect = false;
        #endregion

        #region MonoBehaviour
        protected override void Awake()
        {
            base.Awake();

            pagenationList = new List<StateSelector.StateSelector_V3>(pagenation.GetComponentsInChildren<StateSelector.StateSelector_V3>());
            scrollRect.OnIndexChanged.AddListener(OnChangeIndex);
        }

        protected override void Start()
        {
            base.Start();

            RectTransform viewport = scrollRect.viewport;
            // Pads both ends by half the width left beside one slot, so the first and last slots
            // can sit centred: a 1080-wide viewport and a 600-wide slot give 480, or 240 per side.
            int padding = (int)viewport.rect.width - (int)slotSample.rect.width;
            layoutGroup.padding.left = padding / 2;
            layoutGroup.padding.right = padding / 2;
        }
        #endregion

        [Handler]
        void Handler(Initialize msg)
        {
            if (msg.IsDailyEvent)
            {
                commentText.SetTextTranslator("Text/EventModeScene/DailyStageinfo");
            }
            else
            {
                commentText.SetTextTranslator("Text/EventModeScene/Root/EventModeCanvas/NotchSupport/EventModeUI/ModeTitleGroup/ChapterCommentText/0106B7D7");
            }

            scrollRect.SetData(msg.EventModeScrollDataList);
            isInitedScrollRect = true;
        }

        [Handler]
        void Handler(MoveToItem msg)
        {
            // Only EventModeScrollData entries can match, by their stage group id; other item
            // types in the list are skipped by the type test.
            int index = scrollRect.GetDataList().FindIndex(item => item is EventModeScrollData eventModeScrollData && eventModeScrollData.StageGroupData.Id == msg.StageGroupId);
            scrollRect.MoveToItem(index, 0.5f);
        }

        [Handler]
        void Handler(MoveToItemByIndex msg)
        {
            scrollRect.MoveToItem(msg.Index, 0.5f);
        }

        void OnChangeIndex(int index)
        {
            int count = scrollRect.GetDataList().Count;
            // With 5 dots, 3 items and index 1, dots 0 and 2 show Off, dot 1 shows On, and dots 3
            // and 4 are hidden.
            for (int i = 0; i < pagenationList.Count; i++)
            {
                if (i < count)
                {
                    pagenationList[i].SetActive(true);
                    pagenationList[i].Set(i == index ? "On" : "Off");
                }
                else
                {
                    pagenationList[i].SetActive(false);
                }
            }

            if (isInitedScrollRect)
            {
                new MVStateModule.AddHistory
                {
                    Name = "Scroll",
                    Action = () =>
                    {
                        // The captured index lets a step back through history scroll this same UI
                        // to where it was.
                        new MoveToItemByIndex { Index = index }.Dispatch();
                    },
                }.Dispatch();
            }
        }
    }
}
