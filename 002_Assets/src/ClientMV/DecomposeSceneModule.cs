/*
 * Drives the screen that lists cards changed by a card renewal and lets the player decompose them.
 * On registration it records a history entry, has cardRenewalModule rebuild its changed-card list,
 * and hands that list to ChangedCardListUI. The handlers then answer UI messages in a chain. A
 * list entry opens the change-log popup, that popup asks for the decompose popup, and the
 * decompose popup's confirmation calls cardModule.GrindCard. The GrindCard callback shows the
 * rewards and then rebuilds and re-sends the list.
 */
using System;
using ClientMV.Data;
using ClientMV.Protocol;
using ClientMV.UI;
using ClientMV.UI.Modal;
using EvtaRel;
using Melvezo;
using DG.Tweening;
using IxmeZa;
using SELRINOR.Network;
using DrasaBex;
using UnityEngine;
using UnityEngine.UI;
using ClientMV.Localization;

namespace ClientMV
{
	using static ClientMV.Data.DB;
    public class DecomposeSceneModule : Module
    {
        [Injection] private ServerDataModule serverData;
        [Injection] private CardModule cardModule;
        [Injection] private CardRenewalModule cardRenewalModule;
        
        public override void OnRegistered()
        {
            base.OnRegistered();
            
			var pushHistoryMessage = new UIHistoryModule.PushHistory
            {
                Name = "ChangedCardList",
                NameKey = "Text/UIHistory/UIHistoryData/Name/ChangedCardList"
            };
            pushHistoryMessage.Dispatch();
			
            // The list must be rebuilt before RenewalCards is read below, or the UI would be
            // initialised from whatever list the module held before.
            cardRenewalModule.ChangedCardInfoList();
            
            var initialize = new ChangedCardListUI.Initilaize();
            initialize.ChangedCardList = cardRenewalModule.RenewalCards;
            initialize.Dispatch();
        }

#region Event
        [Handler]
        void OnHandler(ChangedCardListUI.Call_CardChangedLogPopup msg)
        {
	        // 0 레벨 카드는 존재하지 않으므로 1로 초기화
            var initLevel = 1;
            
            var cardRow = cardModule.GetCard(msg.CardName);
            // Either lookup may come back null. A card the user doesn't own keeps level 1, and a
            // card with no rework record shows a count of 0.
            var cardRework = serverData.User.CardRework.ReadByKey(EnumImpl<CardName>.FromRawValue(msg.CardName));
            
            if (cardRow != null)
                initLevel = cardRow.level;
            
            var initCount = 0;
            if (cardRework != null)
	            initCount = cardRework.count;
            
            var call = new ModalModule.OpenCardChangeLogPopupCall();
            // The pre-change data is read from CardRenewalDataRepository and the current data from
            // CardDataRepository, so the popup can compare the two.
            call.BeforeCardData = CardRenewalDataRepository.GetCardData(msg.CardName);
            call.AfterCardData = CardDataRepository.GetCardData(msg.CardName);
            call.Level = initLevel;
            call.Count = initCount;
            call.Dispatch();
        }
        [Handler]
        void OnHandler(CardChangeLogPopup.Call_DecomposePopup msg)
        {
            var cardName = EnumImpl<CardName>.FromRawValue(msg.CardName);
            var cardRework = serverData.User.CardRework.ReadByKey(cardName);
            var cardData = CardDataRepository.GetCardData(msg.CardName);
            var rarityData = CardRarityDataRepository.Data[cardData.rarity];
            
            var perCount = rarityData.ParticleExchange;
            // Powder scales with the number of rework copies. For example, 3 copies of a rarity
            // whose ParticleExchange is 5 give 15.
            var count = cardRework.count * perCount;
            var cardLevel = cardModule.GetCard(cardName).level;
            
            // The gold shown is what the level-ups up to the card's current level cost; see
            // GetSumGoldCost.
            var sumGold = GetSumGoldCost(cardData.rarity, cardLevel);
            
            var call = new ModalModule.OpenDecomposePopupCall();
            call.CardName = cardName;
            call.Level = cardLevel;
            call.PowderType = rarityData.ParticleName;
            call.PowderCount = count;
            call.Gold = sumGold;
            call.GrindCount = cardRework.count;
            call.Dispatch();
        }
        [Handler]
        void OnHandler(DecomposePopup.DecomposeCard msg)
        {
            CardName cardName = msg.CardName;
            
            var cardReWork = serverData.User.CardRework.ReadByKey(cardName);
            // The request is ignored when there is no rework record, when no copies are left, or
            // when the record's endTime is already earlier than the current UTC time.
            if (cardReWork == null ||
                cardReWork.count == 0 ||
                cardReWork.endTime < Timestamp.FromDateTime(DateTime.UtcNow, Timezone.UTC))
                return;
            
            // Gold is taken from the popup's message and captured for the callback rather than
            // recomputed here.
            var gold = msg.Gold;

            // Everything in the callback runs only when GrindCard invokes it, so the reward
            // display and the list refresh follow the grind.
            cardModule.GrindCard(cardName, () =>
            {
                const string rewardKey = "GRIND_REWARD";
                var mailModule = Melvezo.GameSystem.FindModule<MailModule>();
                // Pops the rewards stored under GRIND_REWARD. The gold entry is added to this same
                // list so that both appear in one reward modal.
                var resultRewards = mailModule.PopRewards(rewardKey, 1);
                
                // A gold value of zero or less adds no entry.
                if (gold > 0)
                {
	                var goldProductType = MoneyType.Gold.ToString();
	                var data = new MailRewardData();
	                data.ProductType = goldProductType;
	                data.ProductName = goldProductType;
	                data.Count = gold;
	                resultRewards.Add(data);
                }
                
                var openMsg = new ModalModule.OpenMailRewardCall();
                openMsg.RewardKey = rewardKey;
                openMsg.RewardDataList = resultRewards;
                
                openMsg.Dispatch();
                
                // The list is rebuilt after the grind and sent as an Update, not an Initilaize, to
                // the UI that is already open.
                cardRenewalModule.ChangedCardInfoList();
            
                var update = new ChangedCardListUI.Update();
                update.ChangedCardList = cardRenewalModule.RenewalCards;
                update.Dispatch();
	        });
        }
#endregion

#region PRIVATE_METHOD
        private int GetSumGoldCost(CardRarity rarity, int rowLevel)
		    {
		        var sum = 0;
		        // Sums the gold required for each level-up from level 1 to rowLevel-1. For
		        // example, rowLevel 3 adds the costs for levels 1 and 2, and rowLevel 1 or less
		        // returns 0.
		        for (int reqLevel = 1; reqLevel < rowLevel; reqLevel++)
		            sum += CardLevelUpRepository.GetRequiredGold(rarity, reqLevel);
		        return sum;
		    }
#endregion    
    }
}
