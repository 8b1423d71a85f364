/*
 * Fills and opens a season-end rewards popup. Init writes the player's season, rank, tier, score,
 * wins and next-season score into the texts, shows the leader card, sizes the rewards frame by
 * reward count, and creates one reward slot per mail reward under the scroll view's content. Awake
 * wires the confirm button once to close the popup and dispatch a RefreshUnlock event. PopupData
 * carries the values Init reads.
 */
using System;
using System.Collections.Generic;

using Melvezo;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

using EvtaRel;
using IxmeZa;
using ClientMV.Localization;
using ClientMV.Sound;
using ClientMV.UI.StateSelector;
using ClientMV.UI.Battle;
using static ClientMV.UI.Battle.BattleModule;

namespace ClientMV.UI.Modal
{
    using static ClientMV.Data.DB;
    public class ChallengeRewardsPopup : BasePopup
    {
        [SceneObject( "./Frame/Text_Title" )]
        TextTranslator titleText;
        
        [SceneObject( "./Frame/CharacterMask/CARD_Leader" )]
        CardViewLeaderLayout leaderLayout;
        
        [SceneObject( "./Frame/InfoGroup/Text_Rank/Icon_Rank" )]
        StateSelector_V3 tierIcon;
        
        [SceneObject( "./Frame/InfoGroup/Text_Rank/Text_RankTitle" )]
        UnityEngine.UI.Text tierText;
        
        [SceneObject( "./Frame/InfoGroup/Text_Rank" )]
        UnityEngine.UI.Text rankText;
        
        [SceneObject( "./Frame/InfoGroup/Text_CharacterName" )]
        UnityEngine.UI.Text userNameText;
        
        [SceneObject( "./Frame/InfoGroup/Text_Score" )]
        TextTranslator scoreText;
        
        [SceneObject( "./Frame/InfoGroup/Text_Outcome" )]
        TextTranslator outcomeText;

        [SceneObject( "./Frame/InfoGroup/Text_ResetScoreTitle" )]
        UnityEngine.UI.Text resetScoreTitleText;

        [SceneObject( "./Frame/InfoGroup/Text_ResetScore" )]
        UnityEngine.UI.Text resetScoreText;
        
        [SceneObject( "./Frame/WindowFrame_Rewards" )]
        RectTransform rewardsFrame;
        
        [SceneObject( "./Frame/ScrollRect" )]
        ScrollRect scrollRect;
        
        [SceneObject( "./Frame/Button_GetRewardsItem" )]
        Button confirmButton;

        [UnityEngine.SerializeField]
        [TitleGroup( "Frame Size" )]
        Vector2 small;

        [UnityEngine.SerializeField]
        [TitleGroup( "Frame Size" )]
        Vector2 medium;

        [UnityEngine.SerializeField]
        [TitleGroup( "Frame Size" )]
        Vector2 large;


        protected override void Awake()
        {
            base.Awake();
            // Registered once in Awake, so repeated Init calls do not stack more confirm handlers.
            confirmButton.onClick.AddListener(() => 
            {
                Close();
                new RefreshUnlock().Dispatch();
            } );
        }

        public void Init(PopupData data, List<MailRewardData> rewards)
        {
            // The title shows the finished season, one less than data.Season: Season 5 gives 4.
            titleText.SetStringFormatArgs( data.Season-1 );
            titleText.ApplyTranslate();
            // When a custom title is given, the translated Arena duel-type name inside the title
            // text is replaced with it; a title without that text is left as it is.
            if ( data.Title != null )
            {
                titleText.text = titleText.text.Replace( LocalizationDataRepository.TranslateText( "Text/DuelTypeName/Arena" ), data.Title );
            }
            
            FontManager.CheckDefaultFont( userNameText ).text = data.UserName;
            FontManager.CheckDefaultFont( rankText ).text = data.Rank.ToString();
            FontManager.CheckDefaultFont( tierText ).text = data.Tier;
            tierIcon.Set( data.Tier );

            scoreText.SetStringFormatArgs( data.Score );
            scoreText.ApplyTranslate();

            outcomeText.SetStringFormatArgs( data.Win );
            outcomeText.ApplyTranslate();

            // The next-season title uses data.Season itself, not Season - 1, while the score line
            // shows ResetScore.
            resetScoreTitleText.SetTextTranslator( "Text/ArenaRewardsUI/NextSeasonScore", data.Season );
            resetScoreText.SetTextTranslator( "Text/RankerListItem/Score", data.ResetScore );
            
            leaderLayout.Set(CardDataRepository.GetCardData(data.Leader), 1, 0);

            // Frame size tiers: up to 4 rewards use small and 5 to 8 use medium, both with
            // scrolling off; 9 or more use large with scrolling on.
            if ( rewards.Count <= 4 )
            {
                rewardsFrame.sizeDelta = small;
                scrollRect.enabled = false;
            }
            else if ( rewards.Count <= 8 )
            {
                rewardsFrame.sizeDelta = medium;
                scrollRect.enabled = false;
            }
            else
            {
                rewardsFrame.sizeDelta = large;
                scrollRect.enabled = true;
            }

            foreach( MailRewardData mailReward in rewards )
            {
                // Each reward gets a freshly instantiated slot under the scroll content.
                RewardSlot_V2 slot = Instantiate( BundleResources.Load<RewardSlot_V2>( UIPrefabPath.RewardSlot_V2 ), scrollRect.content );

                // A product name that matches a MoneyType member is treated as money whatever
                // ProductType says; any other name takes its type from parsing the ProductType
                // string.
                ProductType type = EnumImpl<MoneyType>.HasValue( mailReward.ProductName ) ? ProductType.Money : EnumEx.Parse<ProductType>( mailReward.ProductType, false );

                ProductData productData = new ProductData( type, mailReward.ProductName, mailReward.Count );
                slot.SetData( productData );
            }
            Open();
        }

        /// <summary>
        /// Plain data holder; the int fields default to 0, and a null Title keeps the translated
        /// title unchanged.
        /// </summary>
        public class PopupData
        {
            public string Title;
            public string UserName;
            public string Leader;
            public string Tier;            
            public int Season = default(int);
            public int Rank = default(int);
            public int Score = default(int);
            public int Win = default(int);
            public int Lose = default(int);
            public int Concede = default(int);
            public int ResetScore = default(int);
        }

    }
}
