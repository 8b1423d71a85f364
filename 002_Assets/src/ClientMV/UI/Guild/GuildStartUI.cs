/*
 * Shows the create-guild entry only to players who are not in a guild. It starts hidden, the
 * JoiningGuild handler shows it when IsJoin is false and hides it when IsJoin is true, and its
 * button dispatches the message that opens the guild creation popup.
 */
using ClientMV.Localization;
using ClientMV.Sound;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
    public class GuildStartUI : MVUIPartBehaviour
    {
        [SceneObject("./CreateGuildButton")]
        private Button createGuildButton;

        protected override void Awake()
        {
            base.Awake();

            createGuildButton.onClick.AddListener(() =>
            {
                SoundModule.PlayUISound(UISound.Click, createGuildButton.gameObject);
                new GuildMessage.Call_CreateGuildPopup().Dispatch();
            });

            gameObject.SetActive(false);
        }

        [Handler]
        private void OnJoinGuild(GuildMessage.JoiningGuild msg)
        {
            gameObject.SetActive(!msg.IsJoin);
        }
    }
}
