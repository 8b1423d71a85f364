/*
 * Hosts the guild tabs shown to members and switches between them and the search panel. A
 * JoiningGuild message with IsJoin true shows this object, sets the tabs back to index 0 and hides
 * the search panel. With IsJoin false it shows the search panel, hides the chat, info and level
 * panels, and hides itself. Tab changes are forwarded as ChangeTab messages, and the red dots are
 * refreshed from GuildModule.Guild_State.
 */
using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.UI.Tab;
using ClientMV.Data;
using ClientMV.UI.StateSelector;
using static ClientMV.ReddotIndicator.ReddotIndicatorModule;

namespace ClientMV.UI.Guild
{
    public class GuildTabUI : MVUIPartBehaviour
    {
        /// <summary>
        /// Order matters: the tab index from TabUI is cast straight to this enum, so index 0 is
        /// Chat, 1 is Info and 2 is Level.
        /// </summary>
        public enum Tab
        {
            Chat,
            Info,
            Level,
        }

        [SceneObject("./TabUI")]
        private TabUI tabUI;
        [SceneObject("./InputBlock")]
        private GameObject inputBlock;

        [SceneObject("./TabUI/TabMenu_Skyblue40_#0")]
        private StatusSelector donateReddot;
        [SceneObject("./TabUI/TabMenu_Skyblue40_#1")]
        private StatusSelector joinRequestReddot;

        protected override void Awake()
        {
            base.Awake();
            tabUI.onValueChange.AddListener(value =>
            {
                GuildMessage.ChangeTab message = new GuildMessage.ChangeTab();
                message.Tab = (Tab)value;
                message.Dispatch();
                UpdateReddot();
            });

            // The input blocker stays up from Awake until the first JoiningGuild message clears
            // it, whichever branch that message takes.
            inputBlock.SetActive(true);
        }

        [Handler]
        private void OnJoinGuild(GuildMessage.JoiningGuild msg)
        {
            if (msg.IsJoin)
            {
                gameObject.SetActive(true);
                tabUI.ResetIndex();
                tabUI.SetIndex(0, true);
                new GuildSearchUI.Hide().Dispatch();
                UpdateReddot();
            }
            else
            {
                new GuildSearchUI.Show().Dispatch();
                new GuildChatUI.Hide().Dispatch();
                new GuildInfoUI.Hide().Dispatch();
                new GuildLevelUI.Hide().Dispatch();
                gameObject.SetActive(false);
            }
            inputBlock.SetActive(false);
        }

        [Handler]
        private void OnHandler(GuildMessage.UpdateJoinRequestReddotUI msg)
        {
            UpdateReddot();
        }

        private void UpdateReddot()
        {
            // Guild_State index 0 drives the red dot on the first tab menu, and index 1 drives the
            // one on the second.
            donateReddot.Set(GuildModule.Guild_State[0] ? NEW_MARK_ON : NEW_MARK_OFF);
            joinRequestReddot.Set(GuildModule.Guild_State[1] ? NEW_MARK_ON : NEW_MARK_OFF);
        }
    }
}
