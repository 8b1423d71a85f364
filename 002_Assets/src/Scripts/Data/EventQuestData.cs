using EvtaRel;
using ClientMV.Protocol;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV {
    [JsonObject(MemberSerialization.OptIn)]
    public class EventQuestGroupRawData {
        public readonly string Name;
        public readonly string TitleKey;
        public readonly string Title;
        public readonly string DescKey;
        public readonly string Desc;
        public readonly string CoverImagePath;
        public readonly int? Hidden;
        public readonly System.DateTime StartDate;
        public readonly System.DateTime EndDate;
        public readonly ProductType? ProductType1;
        public readonly string ProductName1;
        public readonly int? ProductCount1;
        public readonly ProductType? ProductType2;
        public readonly string ProductName2;
        public readonly int? ProductCount2;
        public readonly int RewardExp;
        public readonly int RewardGold;
        public readonly int RewardGem;
    }

    public class EventQuestGroupData {
        public readonly string Name;
        public readonly string TitleKey;
        public readonly string Title;
        public readonly string DescKey;
        public readonly string Desc;
        public readonly string CoverImagePath;
        public readonly bool Hidden;
        public readonly System.DateTime StartDate;
        public readonly System.DateTime EndDate;
        public readonly List<ProductData> ProductDatas = new List<ProductData>();

        public EventQuestGroupData(EventQuestGroupRawData data) {
            Name = data.Name;
            TitleKey = data.TitleKey;
            Title = data.Title;
            DescKey = data.DescKey;
            Desc = data.Desc;
            CoverImagePath = data.CoverImagePath;
            Hidden = data.Hidden == 1;
            StartDate = data.StartDate;
            EndDate = data.EndDate;
            if (data.ProductType1.HasValue) ProductDatas.Add(new ProductData(data.ProductType1.Value, data.ProductName1, data.ProductCount1.GetValueOrDefault()));
            if (data.ProductType2.HasValue) ProductDatas.Add(new ProductData(data.ProductType2.Value, data.ProductName2, data.ProductCount2.GetValueOrDefault()));
            if (data.RewardExp > 0) ProductDatas.Add(new ProductData(ProductType.Exp, "Exp", data.RewardExp));
            if (data.RewardGold > 0) ProductDatas.Add(new ProductData(ProductType.Money, "Gold", data.RewardGold));
            if (data.RewardGem > 0) ProductDatas.Add(new ProductData(ProductType.Money, "Gem", data.RewardGem));
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class EventQuestRawData {
        public readonly string Name;
        public readonly string Group;
        public readonly string TitleKey;
        public readonly string DescKey;
        public readonly ObjectiveType ObjectiveType1;
        public readonly string ObjectiveTarget1;
        public readonly string ObjectiveCondition1;
        public readonly int ObjectiveCount1;
        public readonly ObjectiveType? ObjectiveType2;
        public readonly string ObjectiveTarget2;
        public readonly string ObjectiveCondition2;
        public readonly int? ObjectiveCount2;
        public readonly ObjectiveType? ObjectiveType3;
        public readonly string ObjectiveTarget3;
        public readonly string ObjectiveCondition3;
        public readonly int? ObjectiveCount3;
        public readonly ObjectiveType? ObjectiveType4;
        public readonly string ObjectiveTarget4;
        public readonly string ObjectiveCondition4;
        public readonly int? ObjectiveCount4;
        public readonly ProductType? ProductType1;
        public readonly string ProductName1;
        public readonly int? ProductCount1;
        public readonly ProductType? ProductType2;
        public readonly string ProductName2;
        public readonly int? ProductCount2;
        public readonly int RewardExp;
        public readonly int RewardGold;
        public readonly int RewardGem;
    }

    public class EventQuestData {
        public readonly string Name;
        public readonly string Group;
        public readonly string TitleKey;
        public readonly string DescKey;
        public readonly List<ObjectiveData> ObjectiveDatas = new List<ObjectiveData>();
        public readonly List<ProductData> ProductDatas = new List<ProductData>();

        public EventQuestData(EventQuestRawData data) {
            Name = data.Name;
            Group = data.Group;
            TitleKey = data.TitleKey;
            DescKey = data.DescKey;
            ObjectiveDatas.Add(new ObjectiveData(data.ObjectiveType1, data.ObjectiveTarget1, data.ObjectiveCondition1, data.ObjectiveCount1));
            if (data.ObjectiveType2.HasValue) ObjectiveDatas.Add(new ObjectiveData(data.ObjectiveType2.Value, data.ObjectiveTarget2, data.ObjectiveCondition2, data.ObjectiveCount2.GetValueOrDefault()));
            if (data.ObjectiveType3.HasValue) ObjectiveDatas.Add(new ObjectiveData(data.ObjectiveType3.Value, data.ObjectiveTarget3, data.ObjectiveCondition3, data.ObjectiveCount3.GetValueOrDefault()));
            if (data.ObjectiveType4.HasValue) ObjectiveDatas.Add(new ObjectiveData(data.ObjectiveType4.Value, data.ObjectiveTarget4, data.ObjectiveCondition4, data.ObjectiveCount4.GetValueOrDefault()));
            if (data.ProductType1.HasValue) ProductDatas.Add(new ProductData(data.ProductType1.Value, data.ProductName1, data.ProductCount1.GetValueOrDefault()));
            if (data.ProductType2.HasValue) ProductDatas.Add(new ProductData(data.ProductType2.Value, data.ProductName2, data.ProductCount2.GetValueOrDefault()));
            if (data.RewardExp > 0) ProductDatas.Add(new ProductData(ProductType.Exp, "Exp", data.RewardExp));
            if (data.RewardGold > 0) ProductDatas.Add(new ProductData(ProductType.Money, "Gold", data.RewardGold));
            if (data.RewardGem > 0) ProductDatas.Add(new ProductData(ProductType.Money, "Gem", data.RewardGem));
        }
    }
}
