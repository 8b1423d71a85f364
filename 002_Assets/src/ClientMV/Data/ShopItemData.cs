/*
 * One ShopItemRawData row becomes a mostly read-only shop item: enum text turns into SellingType
 * and ProductType values, missing dates turn into DateTime.MinValue and DateTime.MaxValue, and up
 * to three product columns become ProductDatas. The price type, price and local price stay
 * writable so they can be replaced after construction. ProductType, GetFirst and GetProductData
 * all read from ProductDatas.
 */
using System;
using System.Collections.Generic;
using ClientMV.Protocol;

namespace ClientMV.Data
{
    /// <summary>
    /// 상점 아이템. ShopItemRawData 를 읽어 상품 목록과 판매 기간을 만듭니다.
    /// </summary>
    public class ShopItemData
    {
        public readonly string Name;
        public readonly string ShopName;
        public readonly string DisplayNameKey;
        public readonly string DescriptionKey;
        public readonly string SubTextKey;
        public string ShopPriceType; // ToyModule 이 스토어 통화 코드로 바꿉니다
        public int ShopPrice; // ToyModule 이 스토어 가격으로 바꿉니다
        public readonly float? IAPPrice;
        public readonly string ToyProductId;
        public string ToyLocalPrice; // 스토어에서 받은 현지 가격
        public readonly SellingType SellingType;
        public readonly int Count;
        public readonly int BonusItemCount;
        public readonly DateTime StartDate;
        public readonly DateTime EndDate;
        public readonly int DisplayOrder;
        public readonly string Prerequisite;
        public readonly string JapanProbability;
        public readonly List<ProductData> ProductDatas = new List<ProductData>();

        /// <summary>
        /// These flags are stored privately and read through the two methods below.
        /// </summary>
        private readonly bool specifiedCommercialLaw;
        private readonly bool fundSettlementLaw;

        public ShopItemData(ShopItemRawData raw)
        {
            Name = raw.Name;
            ShopName = raw.ShopName;
            DisplayNameKey = raw.DisplayNameKey;
            DescriptionKey = raw.DescriptionKey;
            SubTextKey = raw.SubTextKey;
            ShopPriceType = raw.ShopPriceType;
            ShopPrice = raw.ShopPrice;
            IAPPrice = raw.IAPPrice;
            ToyProductId = raw.ToyProductId;
            // An empty selling type defaults to Once. Any other text must name a SellingType
            // member exactly, or Enum.Parse throws.
            SellingType = string.IsNullOrEmpty(raw.SellingType) ? SellingType.Once : (SellingType)Enum.Parse(typeof(SellingType), raw.SellingType);
            Count = raw.Count;
            BonusItemCount = raw.BonusItemCount;
            // Missing dates widen the range to the limits, so comparisons against StartDate and
            // EndDate pass at any time for a row with neither date.
            StartDate = raw.StartDate ?? DateTime.MinValue;
            EndDate = raw.EndDate ?? DateTime.MaxValue;
            DisplayOrder = raw.DisplayOrder;
            Prerequisite = raw.Prerequisite;
            JapanProbability = raw.JapanProbability;
            specifiedCommercialLaw = raw.SpecifiedCommercialLaw;
            fundSettlementLaw = raw.FundSettlementLaw;

            // Products keep column order 1, 2, 3. A column with an empty type is skipped, so a row
            // filling only columns 1 and 3 gives two entries.
            AddProduct(raw.ProductType1, raw.ProductName1, raw.ProductCount1);
            AddProduct(raw.ProductType2, raw.ProductName2, raw.ProductCount2);
            AddProduct(raw.ProductType3, raw.ProductName3, raw.ProductCount3);
        }

        private void AddProduct(string type, string name, int count)
        {
            if (string.IsNullOrEmpty(type))
                return;
            // A non-empty type that is not a ProductType name throws ArgumentException. The count
            // is stored as given, zero included.
            ProductDatas.Add(new ProductData((ProductType)Enum.Parse(typeof(ProductType), type), name, count));
        }

        public ProductType ProductType
        {
            // At least one product is required: GetFirst returns null for an empty list, and
            // reading Type from it then throws NullReferenceException.
            get { return GetFirst().Type; }
        }

        public ProductData GetFirst()
        {
            return ProductDatas.Count > 0 ? ProductDatas[0] : null;
        }

        public ProductData GetProductData(ProductType type)
        {
            // List.Find returns the first product of that type, or null when none matches.
            return ProductDatas.Find(x => x.Type == type);
        }

        // 일본 특정상거래법 표기 대상
        public bool SpecifiedCommercialLaw()
        {
            return specifiedCommercialLaw;
        }

        // 일본 자금결제법 표기 대상
        public bool FundSettlementLaw()
        {
            return fundSettlementLaw;
        }
    }
}
