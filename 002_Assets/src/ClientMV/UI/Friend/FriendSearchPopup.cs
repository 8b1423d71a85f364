/*
 * Runs the friend search popup: finishing an edit in the input field dispatches a search by name.
 * A later FindedFriendList message fills the scroll view with one row per found user, and the back
 * button closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;
using DG.Tweening;
using Melvezo;
using ClientMV.Sound;
using ClientMV.Localization;

namespace ClientMV.UI.Friend
{
    public class FriendSearchPopup : BasePopup
    {
        [SceneObject("./Button_Back")]
        Button backButton;
        [SceneObject("./FriendsSearchInputField")]
        InputField inputField;
        [SceneObject("./ScrollRect")]
        MVScrollRect scrollRect;
        [SceneObject("./EmtpySearch")]
        GameObject emtpySearch;
        [SceneObject("./SearchedNameText")]
        Text searcedNameText;

        protected override void Awake()
        {
            base.Awake();
            backButton.onClick.AddListener(() => { Close(); SoundModule.PlayUISound(UISound.Cancel, backButton.gameObject); });
            // onEndEdit fires on submit and on losing focus, so either one starts a search.
            inputField.onEndEdit.AddListener(OnSearchFriend);
        }

        /// <summary>
        /// 친구 검색 팝업 초기화
        /// </summary>
        public void Initialize()
        {
            Open();
        }

        [Handler]
        void Handler(FriendUIModule.FindedFriendList msg)
        {
            List<FriendScrollData> scrolldataList = new List<FriendScrollData>();

            // Each found user becomes a Recommend-tab row, so FriendScrollItem shows it in the
            // Online state; FriendType is not set and keeps its default.
            foreach (Protocol.UserCacheItem userCache in msg.UserCacheList)
            {
                scrolldataList.Add(new FriendScrollData()
                {
                    FriendTab = FriendListType.Recommend,
                    UserCache = userCache,
                });
            }

            scrollRect.SetData(scrolldataList);
            // An empty result clears the list and shows the empty-search placeholder.
            emtpySearch.SetActive(scrolldataList.Count == 0);
        }

        void OnSearchFriend(string text)
        {
            if (text == string.Empty)
                return;

            FriendUIModule.RequestSearchFriend req = new FriendUIModule.RequestSearchFriend();
            req.FriendName = text;
            req.Dispatch(null);

            // The search text becomes the label, and the field is cleared, so losing focus
            // afterwards hits the empty check instead of resending.
            FontManager.CheckDefaultFont(searcedNameText).text = text;
            inputField.text = string.Empty;
        }
    }
}
