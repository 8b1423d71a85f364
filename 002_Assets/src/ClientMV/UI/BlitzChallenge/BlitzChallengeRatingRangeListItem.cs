/*
 * Fills one row of the tier list with the tier name and icon, an optional description built from
 * the icon key, the minimum score, and reward slots. The number of reward slots shown is limited
 * by the children under RewardGroup. Each SetData first resets the row to its "not my tier" look,
 * so a reused item loses any earlier highlight until ChangeToMyTier is called again.
 */
using System.Collections.Generic;
using static ClientMV.Data.DB;
using ClientMV.Localization;
using ClientMV.UI.StateSelector;
using Melvezo;
using UnityEngine.UI;
using UnityEngine;
using ClientMV.Data;

namespace ClientMV.UI.BlitzChallenge
{
    public class BlitzChallengeRatingRangeListItem : ScrollItem
    {
        [SceneObject("./")]
        private StateSelector_V3 myTierSelector;

        [SceneObject("./TierIconGroup")]
        private StateSelector_V3 tierIconSelector;

        [SceneObject("./Text_Tier")]
        private Text tierNameText;

        [SceneObject("./Text_Description")]
        private Text description;

        [SceneObject("./Text_Score")]
        private Text score;

        [SceneObject("./RewardGroup")]
        private Transform rewardGroup;

        public override void SetData(IScrollItemData scrollData)
        {
            BlitzChallengeTierData tierData = scrollData as BlitzChallengeTierData;
            myTierSelector.Set("MyRankListItemOff");

            tierNameText.CheckDefaultFont().text = tierData.DisplayName;
            tierIconSelector.Set(tierData.Icon);
     
            // For icon keys containing "Top", the remainder after removing "Top" is converted to
            // an int and passed as the rank shown in the description.
            if (tierData.Icon.Contains("Top"))
            {
                this.description.SetTextTranslator("Text/RatingRangeListItem/Rank", tierData.Icon.Replace("Top", "").ToInt(10));
                this.description.SetActive(true);
            }
            else if (tierData.Icon.Contains("Platinum"))
            {
                string level = tierData.Icon.Replace("Platinum", "");

                int topPercent;
                // The Platinum suffix picks the percentage: 1 gives top 4%, 2 gives 7%, 3 gives
                // 10%, and any other parsed value also gives 10%.
                switch (level.ToInt(3))
                {
                    case 1: topPercent = 4; break;
                    case 2: topPercent = 7; break;
                    case 3: topPercent = 10; break;
                    default: topPercent = 10; break;
                }

                this.description.SetTextTranslator("Text/RatingRangeListItem/TopPercent", topPercent);
                this.description.SetActive(true);
            }
            else
            {
                this.description.SetActive(false);
            }

            this.score.SetTextTranslator("Text/RatingRangeListItem/ScoreUpper", tierData.ScoreMinRange);
            // The score line is hidden when ScoreMinRange is 0 or less.
            this.score.SetActive(tierData.ScoreMinRange > 0);

            //리워드 정보
            List<ProductData> rewardList = RewardDataRepository.GetAvilableRewardList(tierData.SeasonRewardName);

            // Slots are filled in order, and slots beyond the reward count are hidden. For
            // example, with 4 child slots and 2 rewards, slots 0–1 show icon and count and slots
            // 2–3 are hidden. Rewards beyond the child count are not shown.
            for (int n = 0; n < this.rewardGroup.childCount; n++)
            {
                Transform child = this.rewardGroup.GetChild(n);
                if (n < rewardList.Count)
                {
                    child.SetActive(true);

                    child.FindChildByName<RewardIcon>("RewardIcon").SetData(rewardList[n]);
                    child.FindChildByName<Text>("Text").text = rewardList[n].Count.ToString();
                }
                else
                {
                    child.SetActive(false);
                }
            }
        }

        public void ChangeToMyTier()
        {
            // This highlight is cleared again by the next SetData call on this item.
            myTierSelector.Set("MyRankListItemOn");
        }
    }
}
