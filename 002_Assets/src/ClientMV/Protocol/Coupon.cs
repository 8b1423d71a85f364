using System.Collections.Generic;
using EvtaRel;
using DrasaBex;

namespace ClientMV.Protocol
{
    /// <summary>
    /// Flat coupon row with exactly two product slots. The two counts are int? and may be null, but
    /// the two ProductType fields are not nullable, so a slot's type always holds some enum value.
    /// </summary>
    public class CouponRawData
    {
        public string Name;                 //쿠폰 이름
        public ProductType ProductType1;    //보상 재화 타입 명 1
        public string ProductName1;         //보상 재화 개체의 이름 1
        public int? ProductCount1;          //보상 재화 개수 1
        public ProductType ProductType2;    //보상 재화 타입 명 2
        public string ProductName2;         //보상 재화 개체의 이름 2
        public int? ProductCount2;          //보상 재화 개수 2
        public int RewardGold;              //보상
        public int RewardGem;               //보상

        //Constructor
        public CouponRawData(string Name
            , ProductType ProductType1, string ProductName1, int? ProductCount1
            , ProductType ProductType2, string ProductName2, int? ProductCount2
            , int RewardGold, int RewardGem)
        {
            this.Name = Name;
            this.ProductType1 = ProductType1;
            this.ProductName1 = ProductName1;
            this.ProductCount1 = ProductCount1;
            this.ProductType2 = ProductType2;
            this.ProductName2 = ProductName2;
            this.ProductCount2 = ProductCount2;
            this.RewardGold = RewardGold;
            this.RewardGem = RewardGem;
        }
    }

    /// <summary>
    /// Grouped coupon form. Products sit in one list instead of numbered slots, so there is no
    /// limit of two. The list is stored by reference, not copied.
    /// </summary>
    public class CouponData
    {
        public string Name;                 //쿠폰 이름
        public List<ProductData> ProductData;   //상품 데이터

        //Constructor
        public CouponData(string Name,
            List<ProductData> ProductData)
        {
            this.Name = Name;
            this.ProductData = ProductData;
        }
    }
}
