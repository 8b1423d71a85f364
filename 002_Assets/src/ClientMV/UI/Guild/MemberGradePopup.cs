/*
 * Popup that lets a guild officer change another member's grade or remove them. Show stores the
 * chosen member and the viewer's own data, moves the frame to a given anchor and shows only the
 * buttons that the viewer's grade allows. The grade buttons dispatch ChangeMemberGrade directly,
 * while handing over leadership and kicking first open a confirm dialogue. Each grade, confirm and
 * cancel path ends by closing the popup.
 */
using System.Collections;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.UI.Modal;

namespace ClientMV.UI.Guild
{
    public class MemberGradePopup : BasePopup
    {
        /// <summary>
        /// PopupRoot gives the position for the frame; MemberData is the target member and MyData
        /// is the viewer, whose Grade decides which buttons appear.
        /// </summary>
        public class Show : MessageBase
        {
            public Transform PopupRoot;
            public GuildMemberScrollData MemberData;
            public GuildMemberScrollData MyData;
        }

        [SceneObject("./")]
        private CanvasGroup canvasGroup;
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;

        [SceneObject("./Frame")]
        private Transform frame;

        [SceneObject("./ButtonLeader")]
        private Button leaderButton;
        [SceneObject("./ButtonCoLeader")]
        private Button coLeaderButton;
        [SceneObject("./ButtonElder")]
        private Button elderButton;
        [SceneObject("./ButtonMember")]
        private Button memberButton;
        [SceneObject("./ButtonKick")]
        private Button kickButton;

        /// <summary>
        /// Set on each Show and read by the button handlers, so they act on the member picked most
        /// recently.
        /// </summary>
        private GuildMemberScrollData memberData;
        private GuildMemberScrollData myData;

        protected override void Awake()
        {
            base.Awake();
            bgTrigger.AddListener(Close);
            leaderButton.onClick.AddListener(ChangeLeader);
            coLeaderButton.onClick.AddListener(() => ChangeMemberGrade(Grade.CoLeader));
            elderButton.onClick.AddListener(() => ChangeMemberGrade(Grade.Elder));
            memberButton.onClick.AddListener(() => ChangeMemberGrade(Grade.Member));
            kickButton.onClick.AddListener(KickMember);
            gameObject.SetActive(false);
        }

        [Handler]
        private IEnumerator OnHandler(Show msg)
        {
            // The popup is made active but fully transparent and left for one frame; only then is
            // it positioned, filled and made visible, so it is not seen at its old position.
            canvasGroup.alpha = 0;
            gameObject.SetActive(true);
            yield return null;

            memberData = msg.MemberData;
            myData = msg.MyData;
            frame.position = msg.PopupRoot.position;

            // Only a Leader sees the leader and co-leader buttons; the elder, member and kick
            // buttons show for any grade whose enum value is at least CoLeader.
            leaderButton.SetActive(msg.MyData.Grade == Grade.Leader);
            coLeaderButton.SetActive(msg.MyData.Grade == Grade.Leader);
            elderButton.SetActive(msg.MyData.Grade >= Grade.CoLeader);
            memberButton.SetActive(msg.MyData.Grade >= Grade.CoLeader);
            kickButton.SetActive(msg.MyData.Grade >= Grade.CoLeader);

            canvasGroup.alpha = 1;
            Open();
        }

        private void ChangeLeader()
        {
            // Both names are wrapped in a rich-text color tag and passed to the localized
            // LeaderMandate format, the target as the first argument and the viewer as the second.
            string targetName = $"<color=\"FFFFFF\">{memberData.CharacterName}</color>";
            string mandater = $"<color=\"FFFFFF\">{myData.CharacterName}</color>";
            string description = string.Format(LocalizationDataRepository.TranslateText("Text/Guild/Popup/Comment/LeaderMandate"), targetName, mandater);
            string confirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
            string cancelText = LocalizationDataRepository.TranslateText("Text/Button/Cancel");
            ModalModule.OpenDialogueMessage dialogueMessage = new ModalModule.OpenDialogueMessage();
            dialogueMessage.Description = description;
            dialogueMessage.ConfirmText = confirmText;
            dialogueMessage.CancelText = cancelText;
            dialogueMessage.OnConfirmAction = () =>
            {
                // Handing over leadership is a grade change to Leader, sent only after the
                // dialogue is confirmed.
                ChangeMemberGrade(Grade.Leader);
            };
            dialogueMessage.OnCancelAction = () =>
            {
                Close();
            };
            dialogueMessage.Dispatch();
        }

        private void ChangeMemberGrade(Grade grade)
        {
            GuildMessage.ChangeMemberGrade message = new GuildMessage.ChangeMemberGrade();
            // The message carries a new GuildMemberScrollData built from memberData with Grade
            // overridden by the chosen value.
            message.MemberData = new GuildMemberScrollData(memberData) { Grade = grade };
            message.Dispatch();
            Close();
        }

        private void KickMember()
        {
            string name = $"<color=\"FFFFFF\">{memberData.CharacterName}</color>";
            // The same colored name fills both format arguments of the Kick text.
            string description = string.Format(LocalizationDataRepository.TranslateText("Text/Guild/Popup/Comment/Kick"),
                name, name);
            string confirmText = LocalizationDataRepository.TranslateText("Text/Button/Confirm");
            string cancelText = LocalizationDataRepository.TranslateText("Text/Button/Cancel");
            ModalModule.OpenDialogueMessage dialogueMessage = new ModalModule.OpenDialogueMessage();
            dialogueMessage.Description = description;
            dialogueMessage.ConfirmText = confirmText;
            dialogueMessage.CancelText = cancelText;
            dialogueMessage.OnConfirmAction = () =>
            {
                GuildMessage.KickMember message = new GuildMessage.KickMember();
                // The kick request identifies the member by character name only.
                message.MemberName = memberData.CharacterName;
                message.Dispatch();
                Close();
            };
            dialogueMessage.OnCancelAction = () =>
            {
                Close();
            };
            dialogueMessage.Dispatch();
        }
    }
}
