/*
 * Popup that lists cards for a guild card request, with sort, filter and reset controls. Show
 * builds a row of request boxes from the guild level's CardRequestList and then fills the scroll
 * list. Update refills only the list, the sort label and the filter label, and leaves the boxes as
 * they are. The sort, filter and reset buttons only dispatch sort-popup, filter-popup or
 * ApplyFilter messages, so the list on screen changes only when Show or Update arrives.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Protocol;
using ClientMV.Sound;
using ClientMV.UI.DeckEditor;
using ClientMV.UI.Modal;
using ClientMV.UI.StateSelector;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
    using static ClientMV.Data.DB;
    public class RequestCardListPopup : BasePopup
    {
        /// <summary>
        /// Carries the guild level used to choose the request boxes, plus the sort, filter and list
        /// to display.
        /// </summary>
        public class Show : MessageBase
        {
            public int GuildLevel;
            public SortType SortType;
            public FilterData FilterData;
            public List<RequestCardScrollData> DataList;
        }

        /// <summary>
        /// Same as Show without the level, for refreshing a popup that is already open.
        /// </summary>
        public class Update : MessageBase
        {
            public SortType SortType;
            public FilterData FilterData;
            public List<RequestCardScrollData> DataList;
        }
        public class Hide : MessageBase { }

        [SceneObject("./")]
        private CanvasGroup canvasGroup;
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;

        [SceneObject("./SortButton")]
        private Button sortButton;
        [SceneObject("./SortButton/Text")]
        private Text sortButtonText;
        [SceneObject("./FilterButton")]
        private Button filterButton;
        [SceneObject("./FilterButton/Text")]
        private Text filterButtonText;
        [SceneObject("./RequestCardGroup")]
        private Transform requestCardGroup;
        [SceneObject("./CardItem")]
        private GameObject cardItem;
        [SceneObject("./CardItemLast")]
        private GameObject cardItemLast;
        [SceneObject("./ScrollRect")]
        private MVScrollRect scrollRect;
        [SceneObject("./Text_InvisibleCards")]
        private GameObject noResult;
        [SceneObject("./Button_Reset")]
        private Button resetButton;
        [SceneObject("./CancelButton")]
        private Button cancelButton;

        /// <summary>
        /// Last sort and filter received through Show or Update; sent out as the current values
        /// when the sort or filter popup is opened.
        /// </summary>
        private FilterData filterData;
        private SortType sortType = SortType.Rarity;

        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Cancel, bgTrigger.gameObject);
                Close();
            });
            sortButton.onClick.AddListener(OnClickSortButton);
            filterButton.onClick.AddListener(OnClickFilterButton);
            resetButton.onClick.AddListener(OnClickResetButton);
            cancelButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Cancel, cancelButton.gameObject);
                Close();
            });
            gameObject.SetActive(false);
        }

        [Handler]
        private IEnumerator Handler(Show msg)
        {
            // Hidden by alpha for one frame after activation, then built and revealed before Open.
            canvasGroup.alpha = 0;
            gameObject.SetActive(true);
            yield return null;

            Initialize(msg.GuildLevel);
            SetData(msg.SortType, msg.FilterData, msg.DataList);
            canvasGroup.alpha = 1;
            Open();
        }

        [Handler]
        private void Handler(Update msg)
        {
            SetData(msg.SortType, msg.FilterData, msg.DataList);
        }

        [Handler]
        private void Handler(Hide msg)
        {
            Close();
        }

        private void Initialize(int level)
        {
            // A level missing from GuildLevelDataDic falls back to whichever entry the dictionary
            // enumerates first.
            GuildLevelData level_data = GuildDataRepository.GuildLevelDataDic.First().Value;
            if (GuildDataRepository.GuildLevelDataDic.ContainsKey(level))
            {
                level_data = GuildDataRepository.GuildLevelDataDic[level];
            }

            // The boxes are rebuilt from scratch on each Show.
            requestCardGroup.ClearChildren();
            for (int i = 0; i < level_data.CardRequestList.Count; i++)
            {
                CardRequestData card = level_data.CardRequestList[i];
                GuildMessage.CardRequestable request = new GuildMessage.CardRequestable
                {
                    CardRarity = card.CardRarity
                };
                // Each rarity is checked through a CardRequestable query; rarities that answer
                // false get no box.
                if (!request.Query())
                {
                    continue;
                }

                // Only the entry at the final list index uses the cardItemLast template. With
                // three entries, indexes 0 and 1 use cardItem and index 2 uses cardItemLast; if
                // the query skips index 2, no box uses the last template.
                if (i == level_data.CardRequestList.Count - 1)
                {
                    GameObject completedBox = Instantiate(cardItemLast, requestCardGroup);
                    completedBox.SetActive(true);
                    // The box state is selected by the rarity name, and its label shows the
                    // required count.
                    completedBox.GetComponent<StateSelector_V3>().Set(card.CardRarity.ToString());
                    completedBox.FindChildByName<Text>("Text").text = card.Count.ToString();
                }
                else
                {
                    GameObject completeBox = Instantiate(cardItem, requestCardGroup);
                    completeBox.SetActive(true);
                    completeBox.GetComponent<StateSelector_V3>().Set(card.CardRarity.ToString());
                    completeBox.FindChildByName<Text>("Text").text = card.Count.ToString();
                }
            }
        }

        private void SetData(SortType sortType, FilterData filterData, List<RequestCardScrollData> DataList)
        {
            this.sortType = sortType;
            this.filterData = filterData;

            FontManager.CheckDefaultFont(sortButtonText).text = CardListHelper.GetSortText(sortType);
            UpdateFilterButton(filterData.UseFilter);
            scrollRect.SetData(DataList);
            // The no-result message shows only when the supplied list is empty.
            noResult.SetActive(DataList.Count == 0);
        }

        private void UpdateFilterButton(bool useFilter)
        {
            if (useFilter)
            {
                filterButtonText.SetTextTranslator("Text/DeckEditor/Filter/Use");
            }
            else
            {
                filterButtonText.SetTextTranslator("Text/DeckEditor/Filter/NotUse");
            }
        }

        private void OnClickSortButton()
        {
            SoundModule.PlayUISound(UISound.Click, sortButton.gameObject);
            // The sort choices are all SortType values except None, Level and Star.
            var list = ((SortType[])System.Enum.GetValues(typeof(SortType))).Cast<SortType>().ToList();
            list.Remove(SortType.None);
            list.Remove(SortType.Level);
            list.Remove(SortType.Star);

            ModalModule.OpenCardSortPopup message = new ModalModule.OpenCardSortPopup();
            // The sort popup receives the current sort, and the sort button's position to anchor
            // itself.
            message.Current = sortType;
            message.List = list;
            message.Position = sortButton.transform.position;
            message.Dispatch();
        }

        private void OnClickFilterButton()
        {
            SoundModule.PlayUISound(UISound.Click, filterButton.gameObject);
            ModalModule.OpenCardFilterPopup message = new ModalModule.OpenCardFilterPopup();
            // Passes the stored filter to the filter popup so that it opens with the current
            // settings.
            message.FilterData = this.filterData;
            message.Dispatch();
        }

        private void OnClickResetButton()
        {
            SoundModule.PlayUISound(UISound.Click, filterButton.gameObject);
            // Reset dispatches an ApplyFilter message with FilterData.None instead of changing the
            // list directly.
            CardFilterPopup.ApplyFilter message = new CardFilterPopup.ApplyFilter();
            message.FilterData = FilterData.None;
            message.Dispatch();
        }
    }
}
