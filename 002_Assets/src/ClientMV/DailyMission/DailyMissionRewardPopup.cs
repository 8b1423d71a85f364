/*
 * Shows the rewards of one daily mission in a popup and claims them on confirm. A Show message
 * opens it, stores the mission and rebuilds the list by cloning a template slot for each reward
 * kind with a positive amount. Hide closes it, and two queries hand out the confirm button and the
 * reward group objects. Confirm closes the popup and dispatches a GetMissionRewards request with
 * the stored mission's reward name. Clicking the background only closes it.
 */
namespace ClientMV.DailyMission
{
    using ClientMV.Data;
    using ClientMV.Sound;
    using ClientMV.UI;
    using Melvezo;
    using UnityEngine;
    using UnityEngine.UI;

    public class DailyMissionRewardPopup : BasePopup 
	{
		[SceneObject("./Background")]
		BackgroundTrigger bgTrigger;

        [SceneObject("./RewardsGroup")]
        GameObject rewardsGroup;

        [SceneObject("./RewardsList")]
        Transform rewardList;

        [SceneObject("./RewardsSlot")]
        RewardSlot rewardSlot;

        [SceneObject("./ConfirmButton")]
        Button confirmButton;

        DailyMissionData data;

        public class Show : MessageBase
        {
            public DailyMissionData DailyMissionData;
        }

        public class Hide : MessageBase
        {
        }

        public class GetConfirmButton : QueryBase
        {
            public GameObject ConfirmButton;
        }

        public class GetRewardsGroup : QueryBase
        {
            public GameObject RewardsGroup;
        }                

        /// <summary>
        /// Listeners are attached once here, and the popup starts inactive until a Show message
        /// opens it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
                        
            bgTrigger.AddListener(() => 
			{
				Close();
				SoundModule.PlayUISound(UISound.Click, bgTrigger.gameObject);
			});     
            
            confirmButton.onClick.AddListener(OnClickButton);

            gameObject.SetActive(false);
        }

        [Melvezo.Handler]
        void OnHandler(Show msg)
        {
            Open();
            data = msg.DailyMissionData;
            var rewardData = DB.RewardDataRepository.GetRewardData(data.rewardName);
            // Old slots are cleared so that repeated Show messages do not pile up entries. Slots
            // are then added in this order: gold, gem, ticket, point, card, exp.
            rewardList.ClearChildren();
            if (rewardData.RewardGold > 0)
            {
                // Each clone is activated explicitly, whatever the active state of the template
                // slot.
                var slot = Instantiate(rewardSlot, rewardList);
                slot.SetActive(true);
                slot.SetData("Gold", rewardData.RewardGold);
            }

            if (rewardData.RewardGem > 0)
            {
                var slot = Instantiate(rewardSlot, rewardList);
                slot.SetActive(true);
                slot.SetData("Gem", rewardData.RewardGem);
            }

            if(rewardData.RewardInstantCompleteTicket > 0)
            {
                var slot = Instantiate(rewardSlot, rewardList);
                slot.SetActive(true);
                slot.SetData("InstantCompleteTicket", rewardData.RewardInstantCompleteTicket);
            }

            if (rewardData.RewardPoint > 0)
            {
                var slot = Instantiate(rewardSlot, rewardList);
                slot.SetActive(true);
                // The point slot is labelled by the reward's MoneyType rather than a fixed name.
                slot.SetData(rewardData.MoneyType, rewardData.RewardPoint);
            }

            // Only Card and Leader basic rewards get a card slot; other basic reward types add
            // nothing.
            if (rewardData.BasicRewardType1 == RewardType.Card.ToString() || 
                rewardData.BasicRewardType1 == RewardType.Leader.ToString())
            {
                var card = DB.CardDataRepository.GetCardData(rewardData.BasicRewardName1);
                var slot = Instantiate(rewardSlot, rewardList);
                slot.SetActive(true);
                slot.SetCardData(card, rewardData.BasicRewardCount1);
            }

            if (rewardData.RewardExp > 0)
            {
                var slot = Instantiate(rewardSlot, rewardList);
                slot.SetActive(true);
                slot.SetData("Exp", rewardData.RewardExp);
            }            
        }

        [Melvezo.Handler]
        void OnHandler(Hide msg)
        {
            Close();            
        }

        [Melvezo.Handler]
        bool OnHandler(GetConfirmButton msg)
        {
            // Answers the query by filling its field with the button object.
            msg.ConfirmButton = confirmButton.gameObject;            
            return true;
        }

        [Melvezo.Handler]
        bool OnHandler(GetRewardsGroup msg)
        {
            msg.RewardsGroup = rewardsGroup;
            return true;
        }

        void OnClickButton()
        {
            Close();
            // If confirm is pressed before any Show, data is null and the popup only closes. The
            // request carries the reward name, not the mission name.
            if(data != null)
            {
                var get = new GetMissionRewards();
                get.Name = data.rewardName;
                get.Dispatch();
            }            
            SoundModule.PlayUISound(UISound.Click, confirmButton.gameObject);
        }
    }
}
