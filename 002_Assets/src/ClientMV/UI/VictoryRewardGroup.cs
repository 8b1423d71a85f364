/*
 * Rebuilds the victory reward display on each Initialize message. Old entries are removed, and one
 * copy of the RewardItem template is made per available reward, showing its icon and count.
 */
using ClientMV.Data;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class VictoryRewardGroup : MVUIPartBehaviour
    {
        public class Initialize : MessageBase
        {
            public RewardData RewardData;
        }

        [SceneObject("./RewardGroup")] private Transform rewardGroup;
        [SceneObject("./RewardItem")] private GameObject rewardItem;

        [Handler]
        private void Handler(Initialize msg)
        {
            rewardGroup.ClearChildren();

            foreach(var productData in msg.RewardData.ToAvailableList())
            {
                var itemObject = Instantiate(rewardItem, rewardGroup);
                // Copies start with the template's active state, so each one is switched on.
                itemObject.SetActive(true);
                itemObject.FindChildByName<RewardIcon>("RewardIcon").SetData(productData);
                itemObject.FindChildByName<Text>("Text").text = productData.Count.ToString();
            }
        }
    }
}
