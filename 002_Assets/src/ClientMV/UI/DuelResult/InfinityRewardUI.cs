/*
 * Shows an endless-mode duel result: the rank, wave and cumulative count, with a marker on each
 * new record and a button that opens a popup listing the cumulative rewards. Awake wires the
 * button and hides the panel; Initialize fills the texts and shows the panel, so it must run
 * before the panel is seen.
 */
using ClientMV.Sound;
using ClientMV.UI.Modal;
using static ClientMV.UI.Modal.ModalModule;
using Melvezo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.DuelResult
{
    public class InfinityRewardUI : MVUIPartBehaviour
    {
        [SceneObject("./RankInfoGroup")]
        GameObject rankInfoGroup;

        [SceneObject("./RankNumberText")]
        Text rankText;

        [SceneObject("./WaveNumberText")]
        Text waveText;

        [SceneObject("./CumulativeNumberText")]
        Text turnText;

        [SceneObject("./RankNumberText/IconRedDot")]
        GameObject rankNewRecord;

        [SceneObject("./WaveNumberText/IconRedDot")]
        GameObject waveNewRecord;

        [SceneObject("./CumulativeNumberText/IconRedDot")]
        GameObject turnNewRecord;

        [SceneObject("./Button_CumulativeReward")]
        Button totalRewardButton;

        int stageId;
        /// <summary>
        /// Starts empty, so a click before Initialize opens the popup with no rewards.
        /// </summary>
        List<ProductData> rewardList = new List<ProductData>();

        protected override void Awake()
        {
            base.Awake();
            // The handler reads stageId and rewardList when clicked, so the popup gets the values
            // from the latest Initialize call.
            totalRewardButton.onClick.AddListener(() => {
                SoundModule.PlayUISound(UISound.Click, totalRewardButton.gameObject);
                new OpenInfinityTotalRewardPopup { RewardList = rewardList, StageId = stageId }.Dispatch(null);
            });

            gameObject.SetActive(false);
        }

        public void Initialize(int stageId, int rank, int wave, int turn, bool rankRecord, bool waveRecord, bool turnRecord, List<ProductData> totalRewardList)
        {
            this.stageId = stageId;
            rewardList = ProductData.MergeProductDataList(totalRewardList);

            // A rank of zero or below hides the rank group, though its text is still set.
            rankInfoGroup.SetActive(rank > 0);
            rankText.text = rank.ToString();
            waveText.text = wave.ToString();
            turnText.text = turn.ToString();

            rankNewRecord.SetActive(rankRecord);
            waveNewRecord.SetActive(waveRecord);
            turnNewRecord.SetActive(turnRecord);

            // The count is taken on the merged list, not the raw input: 8 or more entries show the
            // button, 7 or fewer hide it.
            totalRewardButton.SetActive(rewardList.Count > 7);

            gameObject.SetActive(true);
        }
    }
}
