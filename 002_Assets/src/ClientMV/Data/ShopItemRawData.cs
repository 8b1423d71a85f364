/*
 * Holds one row of the shop item table as plain fields. Json.NET fills them by field name because
 * the class is marked for field serialization, not property serialization. No value is checked or
 * converted here, so readers get the price, the sale window and the three product column groups
 * exactly as the row gives them.
 */
using System;
using Newtonsoft.Json;

namespace ClientMV.Data
{
    /// <summary>
    /// 상점 아이템 테이블(Data/ShopItemData)의 한 줄. 상품은 ProductType/Name/Count 1~3 열에 있습니다.
    /// </summary>
    [JsonObject(MemberSerialization.Fields)]
    public class ShopItemRawData
    {
        public string Name;
        public string ShopName;
        public string DisplayNameKey;
        public string DescriptionKey;
        public string SubTextKey;
        public string ShopPriceType; // 가격 재화 ("None" 이면 무료)
        public int ShopPrice;
        /// <summary>
        /// Nullable, so a row with no in-app price gives null here rather than zero.
        /// </summary>
        public float? IAPPrice;
        public string ToyProductId; // 인앱 결제 상품 ID
        public string SellingType;
        public int Count;
        public int BonusItemCount;
        public DateTime? StartDate;
        public DateTime? EndDate;
        public int DisplayOrder;
        public string Prerequisite;
        public string JapanProbability;
        public bool SpecifiedCommercialLaw;
        public bool FundSettlementLaw;
        public string ProductType1;
        public string ProductName1;
        public int ProductCount1;
        public string ProductType2;
        public string ProductName2;
        public int ProductCount2;
        public string ProductType3;
        public string ProductName3;
        public int ProductCount3;
    }
}
