/*
 * Popup for applying to a guild. A Show message stores the target guild, puts its name into the
 * title and clears the introduction field. The confirm button dispatches an ApplyGuild message
 * with that guild and the introduction, then closes the popup. Tapping the background closes it
 * without applying.
 */
using System.Collections;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace ClientMV.UI.Guild
{
    public class GuildJoinPopup : BasePopup
    {
        public class Show : MessageBase
        {
            public GuildBasicData GuildBasicData;
        }

        [SceneObject("./")] private CanvasGroup canvasGroup;
        [SceneObject("./Background")] private BackgroundTrigger bgTrigger;
        [SceneObject("./TitleText")] private TextTranslator titleText;
        [SceneObject("./InputField")] private UnityEngine.UI.InputField inputField;
        [SceneObject("./Placeholder")] private UnityEngine.UI.Text placeHolder;
        [SceneObject("./ConfirmButton")] private UnityEngine.UI.Button confirmButton;

        private GuildBasicData guildBasicData;

        protected override void Awake()
        {
            base.Awake();
            bgTrigger.AddListener(() =>
            {
                Close();
                SoundModule.PlayUISound(UISound.Cancel, bgTrigger.gameObject);
            });
            this.confirmButton.onClick.AddListener(OnClickConfirm);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs as a coroutine: the popup is activated while fully transparent and waits one frame.
        /// It then fills its contents and becomes visible before Open is called.
        /// </summary>
        [Handler]
        IEnumerator OnHandler(Show msg)
        {
            this.canvasGroup.alpha = 0;
            this.gameObject.SetActive(true);
            yield return null;
            // Stored for OnClickConfirm, which sends it with the application.
            this.guildBasicData = msg.GuildBasicData;
            this.titleText.SetStringFormatArgs(msg.GuildBasicData.GuildName);
            this.titleText.ApplyTranslate();
            this.inputField.text = string.Empty;
            this.canvasGroup.alpha = 1;
            Open();
        }

        private void OnClickConfirm()
        {
            SoundModule.PlayUISound(UISound.Confirm, this.confirmButton.gameObject);
            // An empty input sends the placeholder's text instead, so the introduction is empty
            // only if the placeholder is empty too.
            new GuildMessage.ApplyGuild
            {
                GuildBasicData = this.guildBasicData,
                IntroduceText = this.inputField.text.IsNullOrEmpty() ? this.placeHolder.text : this.inputField.text
            }.Dispatch();
            Close();
        }
    }
}
