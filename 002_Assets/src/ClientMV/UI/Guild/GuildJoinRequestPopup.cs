/*
 * Popup listing pending guild join requests. Show opens it, keeping it transparent for one frame
 * while the scroll view is filled. Update refills the list in place without reopening it. Both
 * treat a null list as empty and show the no-list placeholder whenever there are no entries. The
 * background and the close button both close the popup.
 */
using System.Collections;
using System.Collections.Generic;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
    public class GuildJoinRequestPopup : BasePopup
    {
        public class Show : MessageBase
        {
            /// <summary>
            /// May be null; the handler then shows an empty list.
            /// </summary>
            public List<GuildJoinRequestScrollData> JoinRequestDataList;
        }

        public class Update : MessageBase
        {
            public List<GuildJoinRequestScrollData> JoinRequestDataList;
        }

        [SceneObject("./")] private CanvasGroup canvasGroup;
        [SceneObject("./Background")] private BackgroundTrigger bgTrigger;
        [SceneObject("./CloseButton")] private Button closeButton;
        [SceneObject("./ScrollRect")] private MVScrollRect scrollRect;
        [SceneObject("./NoList")] private GameObject noList;

        protected override void Awake()
        {
            base.Awake();
            bgTrigger.AddListener(() =>
            {
                Close();
                SoundModule.PlayUISound(UISound.Cancel, bgTrigger.gameObject);
            });
            this.closeButton.onClick.AddListener(() =>
            {
                Close();
                SoundModule.PlayUISound(UISound.Confirm, bgTrigger.gameObject);
            });
            gameObject.SetActive(false);
        }

        [Handler]
        IEnumerator OnHandler(Show msg)
        {
            this.canvasGroup.alpha = 0;
            this.gameObject.SetActive(true);
            yield return null;
            // Null and empty lists both leave the no-list placeholder visible, while a list of 2
            // requests hides it.
            if (msg.JoinRequestDataList != null)
            {
                this.scrollRect.SetData(msg.JoinRequestDataList);
                this.noList.SetActive(msg.JoinRequestDataList.Count == 0);
            }
            else
            {
                this.scrollRect.SetData(new List<IScrollItemData>());
                this.noList.SetActive(true);
            }
            
            this.canvasGroup.alpha = 1;
            Open();
        }

        /// <summary>
        /// Does the same refresh as Show but leaves visibility, alpha and the open state untouched,
        /// so it can run while the popup is already on screen.
        /// </summary>
        [Handler]
        void OnHandler(Update msg)
        {
            if (msg.JoinRequestDataList != null)
            {
                this.scrollRect.SetData(msg.JoinRequestDataList);
                this.noList.SetActive(msg.JoinRequestDataList.Count == 0);
            }
            else
            {
                this.scrollRect.SetData(new List<IScrollItemData>());
                this.noList.SetActive(true);
            }
        }
    }
}
