/*
 * Draws one arena tier row: name, icon, a rank or percentile note chosen from the icon name, the
 * minimum score, and as many season rewards as the RewardGroup has child slots. Each SetData
 * resets the row to the not-my-tier state, and ChangeToMyTier switches it on afterwards.
 */
using ClientMV.Data;
using static ClientMV.Data.DB;
using ClientMV.Localization;
using ClientMV.UI.StateSelector;
using EvtaRel;
using Melvezo;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.ArenaPreparation
{
    public class RatingRangeListItem : ScrollItem
    {
        [SceneObject("./")] private StateSelector_V3 myTierSelector;
        [SceneObject("./TierIconGroup")] private StateSelector_V3 tierIconSelector;
        [SceneObject("./Text_Tier")] private Text tierNameText;
        [SceneObject("./Text_Description")] private Text description;
        [SceneObject("./Text_Score")] private Text score;
        [SceneObject("./RewardGroup")] private Transform rewardGroup;

        public override void SetData(IScrollItemData scrollData)
        {
            var data = scrollData as AdvancedArenaTierData;

            myTierSelector.Set("MyRankListItemOff");
            tierNameText.CheckDefaultFont().text = data.DisplayName;
            tierIconSelector.Set(data.Icon);

            // Top is tested before Platinum, so an icon containing both takes this branch. For
            // example, Top100 strips to 100 and shows as a rank note.
            if (data.Icon.Contains("Top"))
            {
                description.SetTextTranslator("Text/RatingRangeListItem/Rank", data.Icon.Replace("Top", string.Empty).ToInt(10));
                description.SetActive(true);
            }
            else if (data.Icon.Contains("Platinum"))
            {
                int platinumStep = data.Icon.Replace("Platinum", string.Empty).ToInt(3);
                int percent = 10;

                // Platinum1, 2 and 3 map to top 4%, 7% and 10%; any other step keeps 10. Icons
                // matching neither name hide the note.
                switch (platinumStep)
                {
                    case 1:
                        percent = 4;
                        break;

                    case 2:
                        percent = 7;
                        break;

                    case 3:
                        percent = 10;
                        break;
                }

                description.SetTextTranslator("Text/RatingRangeListItem/TopPercent", percent);
                description.SetActive(true);
            }
            else
            {
                description.SetActive(false);
            }

            score.SetTextTranslator("Text/RatingRangeListItem/ScoreUpper", data.ScoreMinRange);
            // The score line shows only for tiers with a minimum above 0.
            score.SetActive(data.ScoreMinRange > 0);

            var rewards = RewardDataRepository.GetAvilableRewardList(data.SeasonRewardName);
            // Reward slots are fixed children. With 2 rewards and 4 slots, slots 0 and 1 are
            // filled and slots 2 and 3 hidden; rewards beyond the slot count are not shown.
            for (int i = 0; i < rewardGroup.childCount; i++)
            {
                var rewardObject = rewardGroup.GetChild(i);
                if (i < rewards.Count)
                {
                    rewardObject.SetActive(true);
                    rewardObject.FindChildByName<RewardIcon>("RewardIcon").SetData(rewards[i]);
                    rewardObject.FindChildByName<Text>("Text").text = rewards[i].Count.ToString();
                }
                else
                {
                    rewardObject.SetActive(false);
                }
            }
        }

        public void ChangeToMyTier()
        {
            myTierSelector.Set("MyRankListItemOn");
        }
    }
}
