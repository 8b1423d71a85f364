/*
 * Pairs a competitive arena tier with a flag for the player's own tier and renders it as one row
 * of the reward list. The row shows the tier icon and name, an optional top-rank line, a minimum
 * score and reward slots. The number of rewards shown is limited by how many child slots
 * RewardGroup has. After the slots are filled, a chore realigns the layout group one fixed update
 * later.
 */
using static ClientMV.Data.DB;
using ClientMV.UI.MVLayoutGroup;
using ClientMV.UI.StateSelector;
using Melvezo;
using ClientMV.Localization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.RankingArena
{
	public class RankingArenaRewardData : IScrollItemData
	{
		public Data.CompetitiveArenaData CompetitiveArenaData;
		public bool IsMyTier;

		public RankingArenaRewardData(Data.CompetitiveArenaData data, bool isMyTier)
		{
			CompetitiveArenaData = data;
			IsMyTier = isMyTier;
		}
	}

	public class RankingArenaRewardScrollItem : ScrollItem
	{
		[SceneObject("./")] private StateSelector_V3 selector;
		[SceneObject("./TierIcon")] private StateSelector_V3 tierSelector;

		[SceneObject("./Text_Tier")] private Text tierNameText;
		[SceneObject("./Text_Description")] private Text description;
		[SceneObject("./Text_Score")] private Text score;
		[SceneObject("./RewardGroup")] private Transform rewardGroup;
		[SceneObject("./RewardGroup")] private MVLayoutGroup.MVLayoutGroup rewardLayoutGroup;

		public override void SetData(IScrollItemData scrollData)
		{
			var data = scrollData as RankingArenaRewardData;
			var arenaData = data.CompetitiveArenaData;
			selector.Set(data.IsMyTier ? "MyRankListItemOn" : "MyRankListItemOff");

			tierSelector.Set(arenaData.Icon);
			tierNameText.CheckDefaultFont().text = arenaData.DisplayName;

			// Icon names that contain "Top" carry a rank number. For example, "Top10" becomes "10"
			// and then the number 10, which goes into the rank text.
			if (arenaData.Icon.Contains("Top"))
			{
				description.SetTextTranslator("Text/RatingRangeListItem/Rank", arenaData.Icon.Replace("Top", string.Empty).ToInt());
				description.SetActive(true);
			}
			else
			{
				description.SetActive(false);
			}

			score.SetTextTranslator("Text/RatingRangeListItem/ScoreUpper", arenaData.RangeMin);
			// The score line is hidden when RangeMin is 0 or less.
			score.SetActive(arenaData.RangeMin > 0);

			var rewardData = RewardDataRepository.GetRewardData(arenaData.SeasonRewardName);
			// When the reward data is missing, the list is empty and every slot below is hidden.
			var rewardList = rewardData == null ? new List<ProductData>() : rewardData.ToAvailableList();

			// Rewards beyond the child count are never shown, and unused slots are deactivated.
			for (int i = 0; i < rewardGroup.childCount; ++i)
			{
				var reward = rewardGroup.GetChild(i);

				if (i < rewardList.Count)
				{
					reward.SetActive(true);
					reward.FindChildByName<RewardIcon>("RewardIcon").SetData(rewardList[i]);
					reward.FindChildByName<Text>("Text").text = rewardList[i].Count.ToString();
				}
				else
				{
					reward.SetActive(false);
				}
			}

			// Alignment is deferred until the next fixed update, after the slot activations above.
			Chore.Execute(UpdateAlign);
		}

		private IEnumerator UpdateAlign()
		{
			yield return WaitFor.FixedUpdate();
			rewardLayoutGroup.UpdateAlign();
		}
	}
}
