/*
 * Popup for editing an existing guild's options, wrapping a GuildOptionUI form. A Show message
 * loads the guild's option data and name into the form and opens it. The edit button dispatches
 * GuildMessage.ChangeGuildOptionData with the form's values and closes the popup, while a
 * background tap closes it without sending anything.
 */
using System.Collections;
using System.Collections.Generic;
using ClientMV.Sound;
using Melvezo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
    public class GuildOptionPopup : BasePopup
    {
        public class Show : MessageBase { public GuildDetailData DetailData; }

        [SceneObject("./")] CanvasGroup canvasGroup;
        [SceneObject("./Background")] BackgroundTrigger bgTrigger;
        [SceneObject("./ContentsGroup")] GuildOptionUI guildOption;
        [SceneObject("./EditGuildOptionButton")] Button editOptionButton;

        protected override void Awake()
        {
            base.Awake();

            this.bgTrigger.AddListener(() => { Close(); SoundModule.PlayUISound(UISound.Cancel, this.bgTrigger.gameObject); });
            this.editOptionButton.onClick.AddListener(() =>
            {
                var message = new GuildMessage.ChangeGuildOptionData();
                message.OptionData = guildOption.GetData();
                message.Dispatch();
                Close();
                SoundModule.PlayUISound(UISound.Confirm, this.editOptionButton.gameObject);
            });
            // Puts the form back to its defaults. ResetOption does nothing until the form's own
            // Awake has run InitContents.
            this.guildOption.ResetOption();
        }

        protected override void Start()
        {
            base.Start();

            gameObject.SetActive(false);
        }

        [Handler]
        IEnumerator OnHandler(Show msg)
        {
            // The popup is made active but kept invisible, and each yield return null lets a frame
            // pass when the handler runs as a coroutine. SetData then fills controls that are
            // already active, and the intermediate state stays unseen until alpha returns to 1.
            canvasGroup.alpha = 0;
            this.gameObject.SetActive(true);
            yield return null;
            this.guildOption.SetData(msg.DetailData.OptionData, msg.DetailData.BasicData.GuildName);
            yield return null;
            canvasGroup.alpha = 1;
            Open();
        }
    }
}
