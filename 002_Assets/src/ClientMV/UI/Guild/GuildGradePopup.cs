/*
 * Popup that lists guild members so their grades can be managed. Both Show and Update reset
 * GuildGradeScrollItem's shared static state: the viewer's data and the tracked leader row and
 * data. They then give the scroll view a per-member copy of the list, so grade changes made in
 * rows leave the caller's DetailData unchanged. Update refreshes an open list without reopening
 * it.
 */
using Melvezo;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Sound;

namespace ClientMV.UI.Guild
{
    public class GuildGradePopup : BasePopup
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

            closeButton.onClick.AddListener(() =>
            {
                Close();
                SoundModule.PlayUISound(UISound.Confirm, bgTrigger.gameObject);
            });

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

            // MyData must be set before SetData, because each row reads MyData.Grade while it
            // binds.
            GuildGradeScrollItem.MyData = msg.MyMemberData;
            GuildGradeScrollItem.MasterData = null;
            // MasterItem is static and outlives any one list. Without this reset, binding a new
            // Leader row would demote a row left from an earlier list.
            GuildGradeScrollItem.MasterItem = null;
            scrollRect.SetData(msg.DetailData.GetCopiedMemberList());

            canvasGroup.alpha = 1;
            Open();
        }

        [Handler]
        private void OnHandler(Update msg)
        {
            GuildGradeScrollItem.MyData = msg.MyMemberData;
            GuildGradeScrollItem.MasterData = null;
            GuildGradeScrollItem.MasterItem = null;
            scrollRect.SetData(msg.DetailData.GetCopiedMemberList());
        }
        #endregion handler

        #region message
        public class Show : MessageBase
        {
            public GuildDetailData DetailData;
            public GuildMemberScrollData MyMemberData;

            public Show() { }
        }

        public class Update : MessageBase
        {
            public GuildDetailData DetailData;
            public GuildMemberScrollData MyMemberData;

            public Update() { }
        }
        #endregion message

        #region field
        [SceneObject("./")]
        private CanvasGroup canvasGroup;
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;
        [SceneObject("./CloseButton")]
        private Button closeButton;
        [SceneObject("./ScrollRect")]
        private MVScrollRect scrollRect;
        #endregion field
    }
}
