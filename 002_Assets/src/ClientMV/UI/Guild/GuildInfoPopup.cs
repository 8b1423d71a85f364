/*
 * Popup that shows a guild's details and may offer a join button. Show fills the info view and
 * keeps the guild's basic data. The JoiningGuild handler sets the layout separately: a joined
 * state uses JoinPopupHeight and hides the button, otherwise UnJoinPopupHeight with the button
 * shown. Pressing join dispatches Call_GuildJoinPopup with the kept basic data and closes this
 * popup.
 */
using ClientMV.Sound;
using Melvezo;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.UI.Modal;
using DrasaBex.Client;
using ClientMV.Data;
using Sirenix.OdinInspector;

namespace ClientMV.UI.Guild
{
    public class GuildInfoPopup : BasePopup
    {
        #region override
        protected override void Awake()
        {
            base.Awake();

            bgTrigger.AddListener(() =>
            {
                Close();
                SoundModule.PlayUISound(UISound.Cancel, bgTrigger.gameObject);
            });

            joinGuildButton.onClick.AddListener(OnClickJoinGuildButton);
            gameObject.SetActive(false);
        }
        #endregion override

        #region handler
        [Handler]
        private IEnumerator OnHandler(Show msg)
        {
            canvasGroup.alpha = 0;
            gameObject.SetActive(true);
            yield return null;

            basicData = msg.DetailData.BasicData;
            guildInfo.SetData(msg.DetailData);

            canvasGroup.alpha = 1;
            Open();
        }

        [Handler]
        private void OnHandler(GuildMessage.JoiningGuild msg)
        {
            if (msg.IsJoin)
            {
                backRectTF.sizeDelta = backRectTF.sizeDelta.OverrideY(JoinPopupHeight);
                joinGuildButton.SetActive(false);
            }
            else
            {
                backRectTF.sizeDelta = backRectTF.sizeDelta.OverrideY(UnJoinPopupHeight);
                joinGuildButton.SetActive(true);
            }
        }
        #endregion handler

        #region private
        private void OnClickJoinGuildButton()
        {
            GuildMessage.Call_GuildJoinPopup pop = new GuildMessage.Call_GuildJoinPopup();
            // Passes the reference taken by the last Show, not a copy.
            pop.GuildBasicData = basicData;
            pop.Dispatch();
            QuickClose();
            SoundModule.PlayUISound(UISound.Confirm, joinGuildButton.gameObject);
        }
        #endregion private

        #region message
        public class Show : MessageBase
        {
            public GuildDetailData DetailData;

            public Show() { }
        }
        #endregion message

        #region field
        [SceneObject("./")]
        private CanvasGroup canvasGroup;
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;
        [SceneObject("./BackGroup")]
        private RectTransform backRectTF;
        [SceneObject("./ContentsGroup")]
        private GuildInfoView guildInfo;
        [SceneObject("./JoinGuildButton")]
        private Button joinGuildButton;

        private GuildBasicData basicData;
        /// <summary>
        /// Serialized heights for the background in the two join states, editable in the inspector;
        /// 400 and 300 are the defaults.
        /// </summary>
        [SerializeField, TitleGroup("UnJoin")]
        private int UnJoinPopupHeight = 400;
        [SerializeField, TitleGroup("Join")]
        private int JoinPopupHeight = 300;
        #endregion field
    }
}
