/*
 * Guild management menu whose buttons appear according to the viewer's grade. Each button
 * dispatches a message that opens another popup or performs an action. Show stores the detail data
 * for later use by the notice button and sets which buttons are visible. Disband and leave both
 * open a red yes/no dialogue and dispatch DisbandGuild or LeaveGuild only from its confirm action.
 * Each action closes this menu with QuickClose.
 */
using Melvezo;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.UI.Modal;
using ClientMV.Sound;
using UnityEngine.Events;
using static ClientMV.Data.DB;
using ClientMV.ReddotIndicator;

namespace ClientMV.UI.Guild
{
    public class GuildEtcPopup : BasePopup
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

            configButton.onClick.AddListener(() =>
            {
                // This menu is closed before the next popup's message is dispatched.
                QuickClose();
                new GuildMessage.Call_GuildGradePopup().Dispatch();
                SoundModule.PlayUISound(UISound.Click, configButton.gameObject);
            });

            joinRequestButton.onClick.AddListener(() =>
            {
                QuickClose();
                new GuildMessage.Call_GuildJoinRequestPopup().Dispatch();
                SoundModule.PlayUISound(UISound.Click, joinRequestButton.gameObject);
            });

            noticeButton.onClick.AddListener(OnClickNoticeButton);

            optionButton.onClick.AddListener(() =>
            {
                QuickClose();
                new GuildMessage.Call_GuildOptionPopup().Dispatch();
                SoundModule.PlayUISound(UISound.Click, optionButton.gameObject);
            });

            deleteButton.onClick.AddListener(OnClickDeleteButton);

            leaveButton.onClick.AddListener(OnClickLeaveButton);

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

            guildDetailData = msg.DetailData;

            // The comparisons rank Leader above every other grade. Elder and higher see config,
            // join requests, options and notice; only a Leader sees disband; anyone below Leader
            // sees leave. Example: a CoLeader gets the four Elder buttons plus leave, but not
            // disband.
            var myData = msg.MyMemberData;
            configButton.SetActive(myData.Grade >= Grade.Elder);
            joinRequestButton.SetActive(myData.Grade >= Grade.Elder);
            optionButton.SetActive(myData.Grade >= Grade.Elder);
            noticeButton.SetActive(myData.Grade >= Grade.Elder);
            deleteButton.SetActive(myData.Grade == Grade.Leader);
            leaveButton.SetActive(myData.Grade < Grade.Leader);

            // The red dot on the join request button follows entry 1 of GuildModule.Guild_State:
            // off when it is false, on otherwise.
            joinRequestButtonStatus.GetComponent<StatusSelector>().Set(GuildModule.Guild_State[1] == false ? ReddotIndicatorModule.NEW_MARK_OFF : ReddotIndicatorModule.NEW_MARK_ON);

            canvasGroup.alpha = 1;
            Open();
        }
        #endregion handler

        #region private
        private void OnClickNoticeButton()
        {
            QuickClose();
            GuildNoticePopup.Show notice = new GuildNoticePopup.Show();
            // Reads the notice through the censoring getter, so the notice popup receives filtered
            // text.
            notice.Notice = guildDetailData.OptionData.Notice;
            notice.Dispatch();
            SoundModule.PlayUISound(UISound.Click, noticeButton.gameObject);
        }

        private void OnClickDeleteButton()
        {
            QuickClose();
            ModalModule.OpenDialogueMessage deletePop = new ModalModule.OpenDialogueMessage();
            deletePop.Description = LocalizationDataRepository.TranslateText("Text/Guild/Popup/Comment/Dismantle");
            deletePop.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Yes");
            deletePop.CancelText = LocalizationDataRepository.TranslateText("Text/Button/No");
            // The disband message is sent only on confirm; choosing No sends nothing and leaves
            // the menu closed.
            deletePop.OnConfirmAction = () =>
            {
                new GuildMessage.DisbandGuild().Dispatch();
            };
            deletePop.Color = FrameColor.Red;
            deletePop.Dispatch();
        }

        private void OnClickLeaveButton()
        {
            ModalModule.OpenDialogueMessage leavePop = new ModalModule.OpenDialogueMessage();
            leavePop.Description = LocalizationDataRepository.TranslateText("Text/Guild/Popup/Comment/Leave");
            leavePop.ConfirmText = LocalizationDataRepository.TranslateText("Text/Button/Yes");
            leavePop.CancelText = LocalizationDataRepository.TranslateText("Text/Button/No");
            leavePop.OnConfirmAction = () => { new GuildMessage.LeaveGuild().Dispatch(); };
            leavePop.Color = FrameColor.Red;
            leavePop.Dispatch();
            // Unlike disband, the menu closes after the dialogue is dispatched rather than before.
            QuickClose();
        }
        #endregion private

        #region message
        public class Show : MessageBase
        {
            public GuildDetailData DetailData;
            public GuildMemberScrollData MyMemberData;

            public Show() { }
        }
        #endregion message

        #region field
        [SceneObject("./")]
        private CanvasGroup canvasGroup;
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;
        [SceneObject("./ButtonConfig")]
        private Button configButton;
        [SceneObject("./ButtonJoinRequest")]
        private Button joinRequestButton;
        [SceneObject("./ButtonJoinRequest")]
        private StatusSelector joinRequestButtonStatus;
        [SceneObject("./ButtonNotice")]
        private Button noticeButton;
        [SceneObject("./ButtonAuthority")]
        private Button optionButton;
        [SceneObject("./ButtonDismantling")]
        private Button deleteButton;
        [SceneObject("./ButtonLeaveGuild")]
        private Button leaveButton;

        /// <summary>
        /// Replaced on each Show and read only by the notice button.
        /// </summary>
        private GuildDetailData guildDetailData;
        #endregion field
    }
}
