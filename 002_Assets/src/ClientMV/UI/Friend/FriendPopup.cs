/*
 * Friend-tab popup. Initialize requests the Friend list and opens the popup. The FriendList reply
 * fills the scroll view and shows the empty marker when the reply holds no entries. A RefreshList
 * message requests the list again, so the view follows changes made elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using Melvezo;
using ClientMV.Sound;

namespace ClientMV.UI.Friend
{
    /// <summary>
    /// 친구 목록 팝업 (친구 탭)
    /// </summary>
    public class FriendPopup : BasePopup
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
            // The request goes out before Open; the list fills in later, when the reply handler
            // runs.
            RequestList();
            Open();
        }

        void RequestList()
        {
            FriendUIModule.RequestFriendList req = new FriendUIModule.RequestFriendList();
            req.FriendListType = FriendListType.Friend;
            req.Dispatch();
        }

        [Handler]
        void Handler(FriendUIModule.FriendList msg)
        {
            // FriendList replies are shared by all list types, so replies for any other type are
            // ignored here.
            if (msg.CurrentType != FriendListType.Friend)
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
