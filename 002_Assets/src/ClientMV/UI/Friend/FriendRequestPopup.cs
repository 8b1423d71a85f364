/*
 * Popup for received friend requests. It follows the friend-tab flow but uses the Received list
 * type: Initialize requests the list and opens, the FriendList reply fills the scroll view or
 * shows the empty marker, and RefreshList triggers another request.
 */
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.Sound;

namespace ClientMV.UI.Friend
{
    /// <summary>
    /// 받은 친구 요청 팝업 (수락/거절은 각 아이템에서)
    /// </summary>
    public class FriendRequestPopup : BasePopup
    {
        [SceneObject("./Button_Back")]
        Button backButton;
        [SceneObject("./ScrollRect")]
        MVScrollRect scrollRect;
        [SceneObject("./EmptyList")]
        GameObject emptyList;

        protected override void Awake()
        {
            base.Awake();
            backButton.onClick.AddListener(() => { Close(); SoundModule.PlayUISound(UISound.Cancel, backButton.gameObject); });
        }

        public void Initialize()
        {
            // The request is dispatched before Open, so the popup can show briefly before the
            // reply arrives.
            RequestList();
            Open();
        }

        void RequestList()
        {
            FriendUIModule.RequestFriendList req = new FriendUIModule.RequestFriendList();
            req.FriendListType = FriendListType.Received;
            req.Dispatch();
        }

        [Handler]
        void Handler(FriendUIModule.FriendList msg)
        {
            // Replies for other list types, such as the friend tab's, are skipped, so this view
            // shows only received requests.
            if (msg.CurrentType != FriendListType.Received)
                return;

            scrollRect.SetData(msg.FriendScrollDataList);
            emptyList.SetActive(msg.FriendScrollDataList.Count == 0);
        }

        [Handler]
        void Handler(FriendUIModule.RefreshList msg)
        {
            RequestList();
        }
    }
}
