/*
 * Renders one row of the ranking list from an ItemData: tier, rank, name, win and score text,
 * guild, title and leader card art. Rows are reused by the scroll view, so SetData overwrites each
 * field and turns optional parts on or off. The click handler, set once in Awake, reads whatever
 * data is current. Clicking any row except the player's own opens a popup with that player's deck.
 */
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI.Modal;
using ClientMV.UI.StateSelector;
using EvtaRel;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.ArenaPreparation
{
    using static ClientMV.Data.DB;
    public class RankerListItem : ScrollItem
    {
        public class ItemData : IScrollItemData
        {
            public int Rank;
            public string TierDisplayName;
            public string TierIcon;
            public string Name;
            public int Level;
            public int Win;
            public int Lose;
            public int Score;
            public EvtaRel.DeckInfo DeckInfo;
            public ClientMV.DeckEditor.DeckType DeckType;
            public bool IsMyData;
            public string GuildName;
            public int? GuildLevel;
            public TitleName Title;
        }

        [SceneObject("./")] private Button button;
        [SceneObject("./")] private StateSelector_V3 selector;
        [SceneObject("./TierIcon")] private StateSelector_V3 tierIconSelector;
        [SceneObject("./Text_Tier")] private Text tierText;
        [SceneObject("./Text_RankNumber")] private Text rankText;
        [SceneObject("./Text_UserName")] private Text userNameText;
        [SceneObject("./Text_Score")] private Text scoreText;
        [SceneObject("./Text_GuildName")] private Text guildNameText;
        [SceneObject("./Text_GuildLevel")] private Text guildLevelText;
        [SceneObject("./TitleGroup")] private GameObject titleGroup;
        [SceneObject("./UserTitleText")] private Text userTitleText;
        [SceneObject("./CharacterMask/CARD_Leader")] private CardViewLeaderLayout cardView;

        /// <summary>
        /// Holds the last data passed to SetData; the click listener reads it at click time, not
        /// when the listener is added.
        /// </summary>
        private ItemData data;

        protected override void Awake()
        {
            base.Awake();

            button.onClick.AddListener(() =>
            {
                new Modal.ModalModule.OpenOpponentDeckDetailViewPopup { UserName = data.Name, UserLevel = data.Level, DeckType = data.DeckType, DeckInfo = data.DeckInfo }.Dispatch();
                SoundModule.PlayUISound(UISound.Click, button.gameObject);
            });
        }

        public override void SetData(IScrollItemData scrollData)
        {
            // Cast with as, so the list must hold ItemData; any other IScrollItemData type leaves
            // data null.
            data = scrollData as ItemData;

            tierIconSelector.Set(data.TierIcon);
            tierText.CheckDefaultFont().text = data.TierDisplayName;
            userNameText.CheckDefaultFont().text = data.Name;
            rankText.CheckDefaultFont().text = data.Rank.ToString();
            scoreText.SetTextTranslator("Text/RankerListItem/WinScore", data.Win, data.Score);

            // The player's own row gets a distinct look and, below, a disabled button, so it never
            // opens the deck popup.
            selector.Set(data.IsMyData ? "MyRankListItem" : "Enable");

            button.interactable = !data.IsMyData;

            // The leader card view is updated only when the deck names a leader card.
            if (data.DeckInfo.LeaderCard != null)
            {
                cardView.Set(CardDataRepository.GetCardData(data.DeckInfo.LeaderCard));
            }

            // The guild name is hidden when null or empty. The level reads "LV. 12" for level 12,
            // or stays blank when there is no guild level.
            guildNameText.SetActive(data.GuildName.IsNullOrEmpty() == false);
            guildNameText.CheckDefaultFont().text = data.GuildName;
            guildLevelText.CheckDefaultFont().text = data.GuildLevel.HasValue ? string.Format("LV. {0}", data.GuildLevel.Value) : string.Empty;

            // A title is looked up and translated through its display-name key; with no title, the
            // whole title group is hidden.
            if(data.Title != null)
            {
                var titleData = TitleDataRepository.Get(data.Title);
                string titleName = LocalizationDataRepository.TranslateText(titleData.DisplayNameKey);
                titleGroup.SetActive(true);
                userTitleText.CheckDefaultFont().text = titleName;
            }
            else
            {
                titleGroup.SetActive(false);
            }
        }
    }
}
