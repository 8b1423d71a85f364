/*
 * Popup for editing the guild notice. A Show message fills the input field with the current notice
 * and opens the popup, and the confirm button dispatches GuildMessage.ChangeGuildNotice with the
 * edited text before closing.
 */
using ClientMV.Sound;
using Melvezo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
    public class GuildNoticePopup : BasePopup
    {
        public class Show : MessageBase { public string Notice; }

        [SceneObject("./Background")] BackgroundTrigger bgTrigger;
        [SceneObject("./InputField")] InputField inputField;
        [SceneObject("./ConfirmButton")] Button confirmButton;

        protected override void Awake()
        {
            base.Awake();

            // A background tap closes the popup without dispatching anything, so any edits are
            // dropped.
            this.bgTrigger.AddListener(() => { Close(); SoundModule.PlayUISound(UISound.Cancel, this.bgTrigger.gameObject); });
            this.confirmButton.onClick.AddListener(() =>
            {
                var confirmMessage = new GuildMessage.ChangeGuildNotice();
                confirmMessage.Notice = inputField.text;
                confirmMessage.Dispatch();
                Close();
                SoundModule.PlayUISound(UISound.Confirm, this.confirmButton.gameObject);
            });
            // Hidden at the end of Awake so the popup stays closed until a Show message arrives.
            gameObject.SetActive(false);
        }

        [Handler]
        void OnHandler(Show msg)
        {
            inputField.text = msg.Notice;
            Open();
        }
    }
}
