/*
 * Popup listing every tier's promotion rewards. Initialize opens the popup, takes the blitz or
 * duel tier list, drops its first entry, and wraps each tier as a row, marking the one whose Name
 * equals myTier. It then feeds the rows to the scroll rect and centres on the current tier. Each
 * ArenaTierUpRewardItem picks its label by ladder and tier kind, fills its reward slots from the
 * tier's promote reward and places a plus icon.
 */
using ClientMV.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.UI.StateSelector;
using Melvezo;
using ClientMV.Sound;

namespace ClientMV.UI.Rank
{
    using static ClientMV.Data.DB;
    public class ArenaTierUpRewardItem : ScrollItem
    {
        [SceneObject("./")]
        StateSelector_V3 selector;
        [SceneObject("./Text_Arena")]
        Text arenaNameText;
        [SceneObject("./Text_ArenaNumber")]
        Text arenaNumberText;
        [SceneObject("./PlusIcon")]
        Transform plusIcon;

        List<RewardSlot_V2> rewardSlotList;

        protected override void Awake()
        {
            base.Awake();

            // Slots are gathered once in hierarchy order; their count caps how many rewards a row
            // can show.
            rewardSlotList = new List<RewardSlot_V2>(GetComponentsInChildren<RewardSlot_V2>());
        }

        public override void SetData(IScrollItemData scrollData)
        {
            var data = scrollData as ArenaTierUpRewardData;

            if (data.IsCurrent)
                selector.Set("Current");
            else
                selector.Set("Locked");

            // Blitz rows show the ranking-blitz name without a number for the competitive arena,
            // otherwise the slot name with Index + 1, e.g. Index 2 shows 3.
            if (data.IsBlitz)
            {
                if (data.TierData.IsCompetitiveArena)
                {
                    arenaNameText.SetTextTranslator("Text/UIHistory/UIHistoryData/Name/RankingBlitz");
                    arenaNumberText.text = string.Empty;
                }
                else
                {
                    arenaNameText.SetTextTranslator("Text/UIHistory/UIHistoryData/Name/SlotPVP");
                    arenaNumberText.text = (data.TierData.Index + 1).ToString();
                }
            }
            else if (DuelPVPTierDataRepository.Last().Index == data.TierData.Index)
            {
                arenaNameText.SetTextTranslator("Text/UIHistory/UIHistoryData/Name/RankingArena");
                arenaNumberText.text = string.Empty;
            }
            else
            {
                arenaNameText.SetTextTranslator("Text/DuelTypeName/RankingPVP");
                arenaNumberText.text = (data.TierData.Index + 1).ToString();
            }

            var rewardName = data.TierData.PromoteRewardName;
            // An empty reward name yields an empty RewardData instead of a repository lookup.
            var rewardData = rewardName.IsNullOrEmpty() ? new RewardData() : RewardDataRepository.GetRewardData(rewardName);
            var products = rewardData.ToAvailableList();

            // Slots beyond the product count are hidden; e.g. 2 products with 3 slots hide the
            // third.
            for (int i = 0; i < rewardSlotList.Count; i++)
            {
                var slot = rewardSlotList[i];
                if (i < products.Count)
                {
                    slot.SetActive(true);
                    slot.SetData(products[i]);
                }
                else
                {
                    slot.SetActive(false);
                }
            }

            // The plus icon is shown only for two or more products and is moved to sibling index
            // Count − 1, e.g. 1 for two products.
            if (products.Count > 1)
            {
                plusIcon.SetActive(true);
                plusIcon.SetSiblingIndex(products.Count - 1);
            }
            else
            {
                plusIcon.SetActive(false);
            }
        }
    }

    public class ArenaTierUpRewardPopup : BasePopup
    {
        [SceneObject("./Background")]
        BackgroundTrigger bgTrigger;
        [SceneObject("./ScrollRect")]
        MVScrollRect scrollRect;
        [SceneObject("./ConfirmButton")]
        Button confirmButton;

        protected override void Awake()
        {
            base.Awake();
            
            // Tapping the background closes with the cancel sound; the confirm button closes with
            // the click sound.
            bgTrigger.AddListener(() => {
                Close();
                SoundModule.PlayUISound(UISound.Cancel, bgTrigger);
            });

            confirmButton.onClick.AddListener(() => {
                Close();
                SoundModule.PlayUISound(UISound.Click, confirmButton);
            });
        }

        public void Initialize(string myTier, bool isBlitz)
        {
            // The popup opens before data is checked, so an empty tier list leaves it open with no
            // rows set.
            Open();

            var scrollDataList = new List<ArenaTierUpRewardData>();            

            var tierDatas = isBlitz == true ? BlitzPVPTierDataRepository.GetAllValues() : DuelPVPTierDataRepository.GetAllValues();
            if (tierDatas.Count <= 0)
            {
                return;
            }

            // The first tier is excluded from the list of rewards.
            tierDatas.RemoveAt(0);

            foreach (var tierData in tierDatas)
            {
                scrollDataList.Add(new ArenaTierUpRewardData
                {
                    TierData = tierData,
                    IsCurrent = tierData.Name == myTier,
                    IsBlitz = isBlitz,
                });
            }

            scrollRect.SetData(scrollDataList);

            // FindIndex gives −1 when no row is current; Max clamps that to 0, and scrolling
            // happens only for an index above 0.
            var currentTierIndex = Mathf.Max(0, scrollDataList.FindIndex(scrollData => scrollData.IsCurrent));
            if (currentTierIndex > 0)
                scrollRect.MoveToItem(currentTierIndex, MVScrollRect.SnapPosition.Center, 0.0f);
        }
    }
}
