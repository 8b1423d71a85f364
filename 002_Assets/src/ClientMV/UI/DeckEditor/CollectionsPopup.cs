/*
 * Runs the card collection screen, which has Team and Season tabs, a scroll list of collections, a
 * sort button and an open-all/close-all toggle. Opening it through Show selects the first tab,
 * which dispatches ChangeTab, and pushes a history entry whose back action closes the popup. The
 * list itself is filled later, when an UpdateCollections message arrives with the sorted data. The
 * sort button hands the current sort to CardSortPopup with the Collections target, and the
 * per-item toggle messages keep the open-all label in step with the data's Toggle flags, while tab
 * red dots refresh on open and on each data update.
 */
using System.Collections.Generic;
using ClientMV.DeckEditor;
using ClientMV.ReddotIndicator;
using ClientMV.UI.Tab;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Protocol;
using ClientMV.Sound;

namespace ClientMV.UI.DeckEditor
{
    public class CollectionsPopup : BasePopup
    {
        public class Show : MessageBase
        {
        }

        public enum CollectionType
        {
            Team,
            Season,
        }

        public class ChangeTab : MessageBase
        {
            public CollectionType Type;
        }

        public class UpdateCollections : MessageBase
        {
            public SortType SortType;
            public List<CollectionsScrollData> DataList;
        }

        [SceneObject("./SortingGroup")]
        private GameObject sortingGroup;

        [SceneObject("./SortingGroup/CardNumberText")]
        private Text CardCountText;

        [SceneObject("./SortPopupPos")]
        private Transform sortPopupPos;

        [SceneObject("./SortButton")]
        private Button sortButton;

        [SceneObject("./SortButton/Text")]
        private Text sortButtonText;

        [SceneObject("./OpenButton")]
        private Button allOpenButton;

        [SceneObject("./OpenButton/Button/Text")]
        private Text allOpenButtonText;

        [SceneObject("./TabUI/MenuTab")]
        private TabUI tabUI;

        [SceneObject("./ScrollRect")]
        private MVScrollRect scrollRect;

        /// <summary>
        /// Last sort received through UpdateCollections; it is passed back to CardSortPopup so that
        /// popup can mark the active option.
        /// </summary>
        private SortType sortType;

        protected override void Awake()
        {
            base.Awake();

            // Every close, whatever its route, dispatches a history update.
            OnClose += () => { new UIHistoryModule.CallUpdateHistory().Dispatch(); };

            // Toggles all collections together: if any is closed, all are opened, otherwise all
            // are closed. The data flags change first so the visible items, refreshed next through
            // UpdateToggle, read the new values; the label is set from the new state.
            allOpenButton.onClick.AddListener(() =>
            {
                var isAllOpen = IsAllOpenItem();
                UpdateAllOpenButton(!isAllOpen);

                foreach (CollectionsScrollData scrollData in scrollRect.GetData())
                    scrollData.Toggle = !isAllOpen;

                foreach (CollectionsScrollItem scrollItem in scrollRect.GetItemList())
                    scrollItem.UpdateToggle();

                SoundModule.PlayUISound(UISound.Click, this.allOpenButton.gameObject);
            });
            
            sortButton.onClick.AddListener(() =>
            {
                new CardSortPopup.Show
                {
                    SortType = this.sortType,
                    Target = CardSortPopup.Target.Collections,
                    Button = this.sortPopupPos
                }.Dispatch();

                SoundModule.PlayUISound(UISound.Click, this.sortButton.gameObject);
            });

            tabUI.onValueChange.AddListener(OnChangeTab);

            scrollRect.Init();
            allOpenButton.SetActive(false);

            // Back navigation goes through the history entry pushed in Show, whose OnBack is
            // Close, rather than through the popup's own back-button handling.
            UseBackButton = false;

            gameObject.SetActive(false);
        }

        [Handler]
        private void OnHandler(Show msg)
        {
            Open();

            // If the first tab is already on, OnChangeTab is called directly so that ChangeTab is
            // still dispatched even though the tab does not change; otherwise SetIndex moves to
            // the first tab.
            var toggle = tabUI.GetToggleByIndex(0);
            if (toggle.isOn)
            {
                OnChangeTab(0);
            }
            else
            {
                tabUI.SetIndex(0);
            }
            
            new ToyModule.CreateTapjoyPlacement()
            {
                placementID = "EnterCardCollection"
            }.Dispatch();

            new UIHistoryModule.PushHistory
            {
                Name = "Collection",
                NameKey = "Text/DeckEditor/Root/DeckEditor Canvas/DeckEditorUI/BinderContainer/TopButtonGroup/CardBookButton/Button/RewardText/AF9A2B04",
                OnBack = this.Close
            }.Dispatch();
            
            UpdateIndicatorStatus();
        }

        [Handler]
        private void OnHandler(CollectionsScrollItem.ToggleCollectionsPopupItem msg)
        {
            var isAllOpen = IsAllOpenItem();
            // Here the label follows the current state, unlike the open-all click, which passes
            // the state it is about to set.
            UpdateAllOpenButton(isAllOpen);
        }

        [Handler]
        private void OnHandler(UpdateCollections msg)
        {
            this.sortType = msg.SortType;

            scrollRect.SetData(msg.DataList);

            // Both counts sum over every collection, so a card listed in two collections counts
            // twice; for example, collections of 10 and 5 cards with 4 and 5 owned show 9/15.
            int cardCount = 0;
            foreach (var scrollData in msg.DataList)
                cardCount += scrollData.CardDataList.Count;

            int collectionCardCount = 0;
            foreach (var scrollData in msg.DataList)
                collectionCardCount += scrollData.HaveCardNameList.Count;

            CardCountText.text = $"{collectionCardCount}/{cardCount}";

            UpdateSortButton(this.sortType);
            UpdateIndicatorStatus();
        }

        /// <summary>
        /// The label names the action the button will take: AllOpen while some item is closed, and
        /// AllClose when all are open.
        /// </summary>
        private void UpdateAllOpenButton(bool isAllOpen)
        {
            if (isAllOpen == false)
                allOpenButtonText.SetTextTranslator("Text/CollectionsPopup/AllOpen");
            else
                allOpenButtonText.SetTextTranslator("Text/CollectionsPopup/AllClose");
        }

        /// <summary>
        /// Returns false at the first closed item; with no data at all it returns true.
        /// </summary>
        private bool IsAllOpenItem()
        {
            var isAllOpen = true;
            foreach (CollectionsScrollData scrollData in this.scrollRect.GetData())
            {
                if (scrollData.Toggle == false)
                {
                    isAllOpen = false;
                    break;
                }
            }

            return isAllOpen;
        }

        private void OnChangeTab(int index)
        {
            // The tab index is cast straight to CollectionType, so index 0 is Team and index 1 is
            // Season; the sorting group, which holds the card count text, only shows on index 1.
            new ChangeTab {Type = (CollectionType) index}.Dispatch();

            sortingGroup.SetActive(index == 1);
        }

        private void UpdateSortButton(SortType type)
        {
            switch (type)
            {
                case SortType.Name:
                    sortButtonText.SetTextTranslator("Text/DeckEditor/SortType/Name");
                    break;
                case SortType.Level:
                    sortButtonText.SetTextTranslator("Text/DeckEditor/SortType/Level");
                    break;
                case SortType.Rarity:
                    sortButtonText.SetTextTranslator("Text/DeckEditor/SortType/Rarity");
                    break;
                case SortType.Star:
                    sortButtonText.SetTextTranslator("Text/DeckEditor/SortType/Star");
                    break;
                case SortType.Cost:
                    sortButtonText.SetTextTranslator("Text/DeckEditor/SortType/Cost");
                    break;
                case SortType.Atk:
                    sortButtonText.SetTextTranslator("Text/DeckEditor/SortType/Atk");
                    break;
                case SortType.Hp:
                    sortButtonText.SetTextTranslator("Text/DeckEditor/SortType/Hp");
                    break;
                case SortType.GetTime:
                    sortButtonText.SetTextTranslator("Text/DeckEditor/SortType/GetTime");
                    break;
                case SortType.Upradeable:
                    sortButtonText.SetTextTranslator("Text/DeckEditor/SortType/Upgradable");
                    break;
                // None shows a literal untranslated text, and any value not listed leaves the
                // label as it was.
                case SortType.None:
                    sortButtonText.text = "None";
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Only the tab that is not on can show a red dot, which is set when the other collection
        /// type has a reward not yet received; the active tab's dot is always cleared. With the
        /// first tab on, the second tab's dot follows SeasonCard rewards; otherwise the first tab's
        /// dot follows TeamCard rewards.
        /// </summary>
        private void UpdateIndicatorStatus()
        {
            var toggleButton1 = tabUI.GetToggleByIndex(0);
            var toggleButton2 = tabUI.GetToggleByIndex(1);

            if (toggleButton1.isOn == true)
            {
                var hasNotReceivedReward = ZenviRen.CardCollectionsModule.HasNotReceivedReward(ClientMV.Protocol.CollectionType.SeasonCard);
                string status = hasNotReceivedReward ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF;
                toggleButton2.GetComponent<StatusSelector>().SetStatus(status);
                toggleButton1.GetComponent<StatusSelector>().SetStatus(ReddotIndicatorModule.NEW_MARK_OFF);
            }
            else
            {
                var hasNotReceivedReward = ZenviRen.CardCollectionsModule.HasNotReceivedReward(ClientMV.Protocol.CollectionType.TeamCard);
                string status = hasNotReceivedReward ? ReddotIndicatorModule.NEW_MARK_ON : ReddotIndicatorModule.NEW_MARK_OFF;
                toggleButton1.GetComponent<StatusSelector>().SetStatus(status);
                toggleButton2.GetComponent<StatusSelector>().SetStatus(ReddotIndicatorModule.NEW_MARK_OFF);
            }
        }
    }
}
