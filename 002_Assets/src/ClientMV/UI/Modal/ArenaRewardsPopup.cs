/*
 * Shows a player's arena season result together with a list of rewards. Init fills the text fields
 * and the leader card from PopupData, sizes the rewards frame by the reward count, creates one
 * reward slot per reward in the scroll content, and then opens the popup. The confirm button,
 * wired in Awake, closes the popup and dispatches a RefreshUnlock event. The frame size for each
 * reward-count band comes from the serialized small, medium and large vectors.
 */
using static ClientMV.Data.DB;
using ClientMV.Localization;
using ClientMV.Sound;
using static ClientMV.UI.Battle.BattleModule;
using ClientMV.UI.StateSelector;
using EvtaRel;
using Melvezo;
using IxmeZa;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Modal
{
    public class RankingArenaRewardsPopup : BasePopup
    {
        /// <summary>
        /// Input for Init; when TierData is set, Init overwrites Tier with TierData.Icon on this
        /// same object.
        /// </summary>
        public class PopupData
        {
            public string UserName;
            public string Leader;
            public string Tier;
            public int Season;
            public int Rank;
            public int Score;
            public int Win;
            public int Lose;
            public int Concede;
            public int ResetScore;
            public EvtaRel.Duel.DuelType DuelType;
            public ClientMV.Data.CompetitiveArenaData TierData;
        }

        [SceneObject("./Frame/Text_Title")]
        private TextTranslator titleText;

        [SceneObject("./Frame/CharacterMask/CARD_Leader")]
        private CardViewLeaderLayout leaderLayout;

        [SceneObject("./Frame/InfoGroup/Text_Rank/Icon_Rank")]
        private StateSelector_V3 tierIcon;

        [SceneObject("./Frame/InfoGroup/Text_Rank/Text_RankTitle")]
        private Text tierText;

        [SceneObject("./Frame/InfoGroup/Text_Rank")]
        private Text rankText;

        [SceneObject("./Frame/InfoGroup/Text_CharacterName")]
        private Text userNameText;

        [SceneObject("./Frame/InfoGroup/Text_Score")]
        private TextTranslator scoreText;

        [SceneObject("./Frame/InfoGroup/Text_Outcome")]
        private TextTranslator outcomeText;

        [SceneObject("./Frame/InfoGroup/Text_ResetScoreTitle")]
        private Text resetScoreTitleText;

        [SceneObject("./Frame/InfoGroup/Text_ResetScore")]
        private Text resetScoreText;

        [SceneObject("./Frame/WindowFrame_Rewards")]
        private RectTransform rewardsFrame;

        [SceneObject("./Frame/ScrollRect")]
        private ScrollRect scrollRect;

        [SceneObject("./Frame/Button_GetRewardsItem")]
        private Button confirmButton;

        /// <summary>
        /// Rewards frame sizes, chosen by reward count in Init.
        /// </summary>
        [TitleGroup("Frame Size")]
        [SerializeField]
        private Vector2 small;

        [TitleGroup("Frame Size")]
        [SerializeField]
        private Vector2 medium;

        [TitleGroup("Frame Size")]
        [SerializeField]
        private Vector2 large;

        protected override void Awake()
        {
            base.Awake();
            // Close runs first, then RefreshUnlock is dispatched.
            confirmButton.onClick.AddListener(delegate
            {
                Close();
                new RefreshUnlock().Dispatch(null);
            });
        }

        public void Init(PopupData data, List<MailRewardData> rewards)
        {
            // The title uses the previous season number; for example, Season 5 shows 4.
            titleText.SetStringFormatArgs(data.Season - 1);
            titleText.ApplyTranslate(null);
            userNameText.CheckDefaultFont().text = data.UserName;
            rankText.CheckDefaultFont().text = data.Rank.ToString();
            // The tier value chosen here drives both the tier text and the icon state.
            if (data.TierData != null)
            {
                data.Tier = data.TierData.Icon;
            }
            tierText.CheckDefaultFont().text = data.Tier;
            tierIcon.Set(data.Tier);
            scoreText.SetStringFormatArgs(data.Score);
            scoreText.ApplyTranslate(null);
            outcomeText.SetStringFormatArgs(data.Win);
            outcomeText.ApplyTranslate(null);
            // The next-season score title is formatted with Season itself, not Season - 1.
            resetScoreTitleText.SetTextTranslator("Text/ArenaRewardsUI/NextSeasonScore", data.Season);
            resetScoreText.SetTextTranslator("Text/RankerListItem/Score", data.ResetScore);
            leaderLayout.Set(CardDataRepository.GetCardData(data.Leader), 1, 0);
            // Up to 4 rewards use the small frame, 5 to 8 the medium frame, and 9 or more the
            // large frame with scrolling on; for example, 6 rewards give medium with no scrolling,
            // and 0 rewards give small.
            if (rewards.Count <= 4)
            {
                rewardsFrame.sizeDelta = small;
                scrollRect.enabled = false;
            }
            else if (rewards.Count <= 8)
            {
                rewardsFrame.sizeDelta = medium;
                scrollRect.enabled = false;
            }
            else
            {
                rewardsFrame.sizeDelta = large;
                scrollRect.enabled = true;
            }
            foreach (MailRewardData reward in rewards)
            {
                // Each slot is created as a child of the scroll content, so it scrolls with the
                // list.
                RewardSlot_V2 rewardSlot = Object.Instantiate(BundleResources.Load<RewardSlot_V2>(UIPrefabPath.RewardSlot_V2), scrollRect.content);
                // A reward whose ProductName is a MoneyType value is treated as money; otherwise
                // its ProductType string is parsed.
                ProductType type = (EnumImpl<MoneyType>.HasValue(reward.ProductName) ? ProductType.Money : EnumEx.Parse<ProductType>(reward.ProductType, false));
                rewardSlot.SetData(new ProductData(type, reward.ProductName, reward.Count, null));
            }
            // Opens only after every field and reward slot is filled.
            Open();
        }
    }
}
