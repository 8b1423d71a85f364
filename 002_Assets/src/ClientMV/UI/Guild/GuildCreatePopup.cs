/*
 * Popup for founding a guild. At Awake it reads the creation cost from server constants. Show
 * displays that cost, in red when the gold passed in the message is below it. The create button
 * sends a CreateGuild request built from the option panel. The popup closes only when the reply
 * reports success, so a failed request leaves it open for another try.
 */
using ClientMV.Data;
using ClientMV.Localization;
using ClientMV.Sound;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
    using static ClientMV.Data.DB;
    public class GuildCreatePopup : BasePopup
    {
        #region override
        protected override void Awake()
        {
            base.Awake();
            ServerConstatntData serverConstantData = ServerContantsRepository.Find("GuildCreationCost");
            // When the constant is missing, needGold keeps its initializer of 5000.
            if(serverConstantData != null)
            {
                needGold = serverConstantData.Value.ToInt(5000);
            }

            bgTrigger.AddListener(() =>
            {
                Close();
                SoundModule.PlayUISound(UISound.Cancel, bgTrigger.gameObject);
            });

            createGuildButton.onClick.AddListener(OnClickCreateGuildButton);
            // Limits typed input to 12 characters; the name actually sent comes from
            // guildOption.GetGuildName.
            inputField.characterLimit = 12;
            gameObject.SetActive(false);
        }
        #endregion override

        #region handler
        [Handler]
        private System.Collections.IEnumerator OnShowCreateGuild(Show msg)
        {
            // The popup is made active while fully transparent, and one frame passes before it is
            // filled and shown, so it never appears half set up.
            canvasGroup.alpha = 0;
            gameObject.SetActive(true);
            yield return null;

            guildOption.ResetOption();
            // Example: with Gold 4000 and a cost of 5000 the text turns red. This only changes the
            // colour; the create button still sends the request.
            createGuildCostText.color = msg.Gold < needGold ? Color.red : Color.white;
            FontManager.CheckDefaultFont(createGuildCostText).text = needGold.ToString();

            canvasGroup.alpha = 1;
            Open();
        }

        [ReplyHandler]
        private void OnHandler(GuildMessage.CreateGuild msg)
        {
            if(msg.IsSuccess)
            {
                Close();
            }
        }
        #endregion handler

        #region private
        private void OnClickCreateGuildButton()
        {
            var msg = new GuildMessage.CreateGuild();
            msg.GuildName = guildOption.GetGuildName();
            msg.CreateData = guildOption.GetData();
            msg.Request(this);

            SoundModule.PlayUISound(UISound.Confirm, createGuildButton.gameObject);
        }
        #endregion private

        #region message
        public class Show : MessageBase
        {
            public int Gold;

            public Show() { }
        }
        #endregion message

        #region field
        [SceneObject("./")]
        private CanvasGroup canvasGroup;
        [SceneObject("./Background")]
        private BackgroundTrigger bgTrigger;
        [SceneObject("./ContentsGroup")]
        private GuildOptionUI guildOption;
        [SceneObject("./InputField")]
        private InputField inputField;
        [SceneObject("./CreateGuildButton")]
        private Button createGuildButton;
        [SceneObject("./CreateGuildButton/CostText")]
        private Text createGuildCostText;

        private int needGold = 5000;
        #endregion field
    }
}
