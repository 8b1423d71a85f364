/*
 * Holds red-dot state per content type and per card set. It answers whether the deck editor should
 * show a red dot and whether any listed card can be enhanced.
 */
using System.Collections.Generic;
using EvtaRel;
using Melvezo;

namespace ClientMV.Data
{
    // 레드닷 표시 관련 데이터
    public class ReddotIndicatortData
    {
        public ReddotIndicatortData()
        {
            ContentStatus = new EnumDictionary<IndicatorData, bool>();
            CardStatus = new HashSet<string>();
            CardEnhanceStatus = new HashSet<string>();
            CardBookStatus = new HashSet<string>();
        }

        /// <summary>컨텐츠별 표시 여부</summary>
        public EnumDictionary<IndicatorData, bool> ContentStatus { get; set; }

        /// <summary>카드 ID</summary>
        public HashSet<string> CardStatus { get; set; }

        /// <summary>카드 강화 가능 여부. 갯수가 아닌 조건부 리스트</summary>
        public HashSet<string> CardEnhanceStatus { get; set; }

        /// <summary>카드북에 추가된 카드 (강화 팝업까지)</summary>
        public HashSet<string> CardBookStatus { get; set; }

        /// <summary>덱 에디터의 레드닷 표시 조건</summary>
        public bool HasDeckEditorIndicator()
        {
            // The conditions are checked left to right and stop at the first true one, so the gold
            // query runs only when CardStatus is empty.
            return CardStatus.Count > 0 || HasEnhancableCard() || ZenviRen.CardCollectionsModule.HasNotReceivedReward();
        }

        /// <summary>강화 가능 카드 보유 여부</summary>
        public bool HasEnhancableCard()
        {
            MoneyModule.GetMoneyQuery query = new MoneyModule.GetMoneyQuery(MoneyType.Gold.RawValue);
            // If the gold query fails, no card counts as enhancable.
            if (query.Query())
            {
                CardModule cardModule = Melvezo.GameSystem.FindModule<CardModule>();

                // Returns true at the first listed card the player can afford to level up. The
                // cost comes from the card's rarity and the player's current level.
                foreach (string cardName in CardEnhanceStatus)
                {
                    var cardData = DB.CardDataRepository.GetCardData(cardName);
                    int userCardLevel = cardModule.GetCard(cardName).level;
                    int requiredGold = DB.CardLevelUpRepository.GetRequiredGold(cardData.rarity, userCardLevel);

                    if (query.Money >= requiredGold)
                        return true;
                }
            }

            return false;
        }
    }
}
