/*
 * One reward-table row is filled by Newtonsoft from its fields and then flattened by
 * ToAvailableList into ProductData entries. The fixed currencies (gold, gem and instant-complete
 * ticket), the currency named by MoneyType, experience, and two basic rewards whose types are
 * given as enum text all end up in that single list. The IsRewardCard checks look only at the
 * basic reward columns.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    /// <summary>
    /// 보상 테이블(Data/RewardData)의 한 줄. 재화, 경험치와 기본 보상 1개를 줍니다.
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    public class RewardData
    {
        public string Name;
        public string TitleKey;
        public string DescKey;
        public int RewardGold;
        public int RewardGem;
        public int RewardExp;
        public string MoneyType; // RewardPoint 를 주는 재화
        public int RewardPoint;
        public int RewardInstantCompleteTicket;
        public string BasicRewardType1; // ProductType 이름 (Money, Card, ...)
        public string BasicRewardName1;
        public int BasicRewardCount1;
        public string BasicRewardType2; // 두 번째 기본 보상 (스토리 스테이지 보상)
        public string BasicRewardName2;
        public int BasicRewardCount2;

        /// <summary>
        /// Fields-only serialization skips these properties. They are therefore read-only aliases
        /// of the BasicRewardName fields, and JSON never writes them.
        /// </summary>
        public string RewardName1 => BasicRewardName1;
        public string RewardName2 => BasicRewardName2;

        public bool IsRewardCard1()
        {
            // The type is compared against the enum member's name, so the table must spell it
            // exactly as ProductType.Card prints. A card type paired with an empty name does not
            // count as a card.
            return BasicRewardType1 == ProductType.Card.ToString() && string.IsNullOrEmpty(BasicRewardName1) == false;
        }

        public bool IsRewardCard2()
        {
            return BasicRewardType2 == ProductType.Card.ToString() && string.IsNullOrEmpty(BasicRewardName2) == false;
        }

        public string GetTitleKey()
        {
            return TitleKey;
        }

        public string GetDescKey()
        {
            return DescKey;
        }

        /// <summary>
        /// 실제로 받는 (수량이 0 보다 큰) 보상 목록
        /// </summary>
        public List<ProductData> ToAvailableList()
        {
            var products = new List<ProductData>();
            // Entries are added in this fixed order and only for counts above zero, so negative
            // amounts are dropped as well. For example, RewardGold 100, RewardExp 0 and
            // BasicRewardType1 "Card" with count 2 give Money Gold 100 followed by the card with
            // count 2.
            if (RewardGold > 0)
                products.Add(new ProductData(ProductType.Money, "Gold", RewardGold));
            if (RewardGem > 0)
                products.Add(new ProductData(ProductType.Money, "Gem", RewardGem));
            // The entry's name comes from MoneyType, so that field decides which currency the
            // RewardPoint amount is paid in.
            if (RewardPoint > 0)
                products.Add(new ProductData(ProductType.Money, MoneyType, RewardPoint));
            if (RewardInstantCompleteTicket > 0)
                products.Add(new ProductData(ProductType.Money, "InstantCompleteTicket", RewardInstantCompleteTicket));
            if (RewardExp > 0)
                products.Add(new ProductData(ProductType.Exp, "Exp", RewardExp));
            // Enum.Parse is case-sensitive here and throws ArgumentException for a type name that
            // ProductType does not define. An empty type skips the entry even when its count is
            // set.
            if (string.IsNullOrEmpty(BasicRewardType1) == false && BasicRewardCount1 > 0)
                products.Add(new ProductData((ProductType)Enum.Parse(typeof(ProductType), BasicRewardType1), BasicRewardName1, BasicRewardCount1));
            if (string.IsNullOrEmpty(BasicRewardType2) == false && BasicRewardCount2 > 0)
                products.Add(new ProductData((ProductType)Enum.Parse(typeof(ProductType), BasicRewardType2), BasicRewardName2, BasicRewardCount2));
            return products;
        }
    }
}
