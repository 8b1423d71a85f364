/*
 * Runs the guild search panel, which either searches guilds by name or shows recommended guilds,
 * and lays itself out according to whether the player is in a guild. The JoiningGuild handler
 * stores isJoin, and the Show handler later reads it to pick the title, padding and search-group
 * height, and to decide whether recommendations are requested at once. Requests go out through
 * Request(this), and their replies come back to the matching ReplyHandler methods, which fill the
 * scroll list with GuildSearchScrollData rows. isRecommend records which list is on screen, so a
 * pull-down drag refreshes only recommendations.
 */
using System.Collections.Generic;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ClientMV.Data;
using ClientMV.Localization;
using Sirenix.OdinInspector;
using ClientMV.Sound;

namespace ClientMV.UI.Guild
{
    public class GuildSearchUI : MVUIPartBehaviour
    {
        /// <summary>
        /// Layout values for the joined and not-joined states; Show copies one pair into the scroll
        /// bottom padding and the search-group height.
        /// </summary>
        [SerializeField, TitleGroup("Join")]
        private int joinScrollBottomPadding;
        [SerializeField, TitleGroup("Join")]
        private int joinSearchGroupHeight = 310;
        [SerializeField, TitleGroup("UnJoin")]
        private int unJoinScrollBottomPadding = 230;
        [SerializeField, TitleGroup("UnJoin")]
        private int unJoinSearchGroupHeight = 250;

        [SceneObject("./SearchGroup")]
        private RectTransform searchGroup;
        [SceneObject("./GuildSearchInputField")]
        private InputField searchInputField;
        [SceneObject("./GuildSearchInputField")]
        private EventTrigger inputFieldTrigger;
        [SceneObject("./SearchButton")]
        private Button searchButton;
        [SceneObject("./SearchCancelButton")]
        private Button searchCancelButton;
        [SceneObject("./ScrollRect")]
        private MVScrollRect scrollRect;
        [SceneObject("./ScrollRect/Content")]
        private VerticalLayoutGroup scrollLayout;

        [SceneObject("./RecommandGuildTitle")]
        private Text titleText;

        [SceneObject("./CommentGroup")]
        private GameObject commentGruop;
        [SceneObject("./CommentGroup/CommentText")]
        private Text commentText;

        [SceneObject("./EmtpySearch")]
        private GameObject emptySearch;
        [SceneObject("./EmtpySearch/InputText")]
        private Text emptySearchText;

        /// <summary>
        /// Set only by the JoiningGuild handler; it stays false until the first such message
        /// arrives.
        /// </summary>
        private bool isJoin;
        /// <summary>
        /// True while the recommendation list is shown and false after a name-search reply; gates
        /// the drag-to-refresh in OnEndDrag.
        /// </summary>
        private bool isRecommend;

        protected override void Awake()
        {
            base.Awake();

            // Tapping the input field brings back the search button, so after a search the cancel
            // button gives way to a new query.
            var inputFieldEvent = new EventTrigger.Entry();
            inputFieldEvent.eventID = EventTriggerType.PointerClick;
            inputFieldEvent.callback.AddListener((data) =>
            {
                searchButton.SetActive(true);
                searchCancelButton.SetActive(false);
            });
            inputFieldTrigger.triggers.Add(inputFieldEvent);
            searchButton.onClick.AddListener(() =>
            {
                // An empty query sends no request, but the click sound still plays.
                if (!string.IsNullOrEmpty(searchInputField.text))
                {
                    GuildMessage.RequestSearchedGuildList message = new GuildMessage.RequestSearchedGuildList();
                    message.GuildName = searchInputField.text;
                    message.Request(this);
                }
                SoundModule.PlayUISound(UISound.Click, searchButton.gameObject);
            });

            searchCancelButton.onClick.AddListener(() =>
            {
                // Cancel returns to recommendations: it requests them again, restores the search
                // button and clears the query text.
                new GuildMessage.RequestRecommendGuild().Request(this);
                searchButton.SetActive(true);
                searchCancelButton.SetActive(false);
                searchInputField.text = string.Empty;
                SoundModule.PlayUISound(UISound.Click, searchCancelButton.gameObject);
            });

            // Drag end is hooked so that pulling the content down past the top can refresh
            // recommendations.
            scrollRect.OnDragEnd = OnEndDrag;

            commentText.SetTextTranslator("Text/Guild/Title/GuildGuide");

            FontManager.CheckDefaultFont(emptySearchText).text = string.Empty;
            emptySearch.SetActive(false);
            // Starts hidden; the Show message makes it visible.
            gameObject.SetActive(false);
        }

        [Handler]
        private void OnHandler(Show msg)
        {
            gameObject.SetActive(true);
            searchButton.SetActive(true);
            searchCancelButton.SetActive(false);
            emptySearch.SetActive(false);
            searchInputField.text = string.Empty;

            // Joined players get an empty result list and no immediate request; players without a
            // guild see the guide comment and trigger a recommendation request.
            if (isJoin)
            {
                titleText.SetTextTranslator("Text/Guild/Title/SearchResult");
                scrollLayout.padding.bottom = joinScrollBottomPadding;
                searchGroup.sizeDelta = searchGroup.sizeDelta.OverrideY(joinSearchGroupHeight);
                commentGruop.SetActive(false);
                scrollRect.SetData<IScrollItemData>(new List<IScrollItemData>());
            }
            else
            {
                titleText.SetTextTranslator("Text/Guild/Title/RecommandResult");
                scrollLayout.padding.bottom = unJoinScrollBottomPadding;
                searchGroup.sizeDelta = searchGroup.sizeDelta.OverrideY(unJoinSearchGroupHeight);
                commentGruop.SetActive(true);
                new GuildMessage.RequestRecommendGuild().Request(this);
            }

            // Each Show dispatches a placement message with the fixed id EnterGuildSearch,
            // whichever branch ran.
            Melvezo.ToyModule.CreateTapjoyPlacement tapJoy = new Melvezo.ToyModule.CreateTapjoyPlacement();
            tapJoy.placementID = "EnterGuildSearch";
            tapJoy.Dispatch();
        }

        [Handler]
        private void OnHandler(Hide msg)
        {
            gameObject.SetActive(false);
        }

        [ReplyHandler]
        private void OnHandler(GuildMessage.RequestSearchedGuildList msg)
        {
            // A search reply ends recommendation mode, which also turns off drag-to-refresh.
            isRecommend = false;
            titleText.SetTextTranslator("Text/Guild/Title/SearchResult");

            if (msg.SearchedDataList.Count > 0)
            {
                emptySearch.SetActive(false);
                List<IScrollItemData> dataList = new List<IScrollItemData>();
                foreach (var guild in msg.SearchedDataList)
                {
                    dataList.Add(new GuildSearchScrollData() { DetailData = guild });
                }
                scrollRect.SetData(dataList);
            }
            else
            {
                // When nothing matches, the empty-search panel shows the current input text and
                // the list is cleared.
                emptySearch.SetActive(true);
                FontManager.CheckDefaultFont(emptySearchText).text = searchInputField.text;
                scrollRect.SetData<IScrollItemData>(new List<IScrollItemData>());
            }

            // Only players without a guild swap the search button for the cancel button, which
            // leads back to recommendations.
            if (!isJoin)
            {
                searchButton.SetActive(false);
                searchCancelButton.SetActive(true);
            }
        }

        [ReplyHandler]
        private void OnHandler(GuildMessage.RequestRecommendGuild msg)
        {
            isRecommend = true;
            titleText.SetTextTranslator("Text/Guild/Title/RecommandResult");

            if (msg.RecommendDataList.Count > 0)
            {
                emptySearch.SetActive(false);
                List<IScrollItemData> dataList = new List<IScrollItemData>();
                foreach (var guild in msg.RecommendDataList)
                {
                    dataList.Add(new GuildSearchScrollData() { DetailData = guild });
                }
                scrollRect.SetData(dataList);
            }
            else
            {
                // An empty recommendation reply still fills the list with five rows whose
                // DetailData is null; GuildSearchScrollItem shows these as disabled EmptyGuild
                // placeholders.
                List<IScrollItemData> blankDataList = new List<IScrollItemData>();
                for (int i = 0; i < 5; ++i)
                {
                    blankDataList.Add(new GuildSearchScrollData());
                }
                scrollRect.SetData(blankDataList);
            }
        }

        [Handler]
        private void OnHandler(GuildMessage.JoiningGuild msg)
        {
            isJoin = msg.IsJoin;
        }

        private void OnEndDrag()
        {
            // Acts only in recommendation mode and only when the content was pulled below -100:
            // ending a drag at y = -150 requests a fresh list, while at -50 nothing happens.
            if (scrollRect.content.anchoredPosition.y < -100f && isRecommend)
            {
                new GuildMessage.RequestRecommendGuild().Request(this);
            }
        }

        /// <summary>
        /// Messages that other classes dispatch to show or hide this panel; GuildTabUI sends them
        /// when JoiningGuild arrives.
        /// </summary>
        public class Show : MessageBase { }
        public class Hide : MessageBase { }
    }
}
