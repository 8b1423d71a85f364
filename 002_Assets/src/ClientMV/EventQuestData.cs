/*
 * Converts event quest groups and event quests from flat JSON rows into runtime objects. Each raw
 * class mirrors a row with numbered column slots. The matching data class copies the text fields
 * and folds those slots into lists: up to two product slots plus any positive exp, gold and gem
 * rewards. Quests also get one first objective plus up to three optional ones. Raw types use OptIn
 * serialization, so only marked fields are read, and an absent nullable field stays null to mark
 * an unused slot.
 */
using EvtaRel;
using ClientMV.Protocol;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

namespace ClientMV {
    [JsonObject(MemberSerialization.OptIn)]
    public class EventQuestGroupRawData {
        [JsonProperty] public readonly string Name;
        [JsonProperty] public readonly string TitleKey;
        [JsonProperty] public readonly string Title;
        [JsonProperty] public readonly string DescKey;
        [JsonProperty] public readonly string Desc;
        [JsonProperty] public readonly string CoverImagePath;
        /// <summary>
        /// An int flag rather than a bool; the data class treats only the value 1 as hidden.
        /// </summary>
        [JsonProperty] public readonly int? Hidden;
        /// <summary>
        /// DateTime is not nullable, so a missing date stays at DateTime.MinValue.
        /// </summary>
        [JsonProperty] public readonly System.DateTime StartDate;
        [JsonProperty] public readonly System.DateTime EndDate;
        [JsonProperty] public readonly ProductType? ProductType1;
        [JsonProperty] public readonly string ProductName1;
        [JsonProperty] public readonly int? ProductCount1;
        [JsonProperty] public readonly ProductType? ProductType2;
        [JsonProperty] public readonly string ProductName2;
        [JsonProperty] public readonly int? ProductCount2;
        [JsonProperty] public readonly int RewardExp;
        [JsonProperty] public readonly int RewardGold;
        [JsonProperty] public readonly int RewardGem;
    }

    /// <summary>
    /// Runtime form of a quest group. ProductDatas keeps a fixed order: product slot 1, product
    /// slot 2, exp, gold, gem.
    /// </summary>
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
            // Null or any value other than 1 gives false; for example, Hidden 2 leaves the group
            // shown.
            Hidden = data.Hidden == 1;
            StartDate = data.StartDate;
            EndDate = data.EndDate;
            // A product slot is added only when its type is present; a missing count becomes 0,
            // and the name may be null.
            if (data.ProductType1.HasValue) ProductDatas.Add(new ProductData(data.ProductType1.Value, data.ProductName1, data.ProductCount1.GetValueOrDefault()));
            if (data.ProductType2.HasValue) ProductDatas.Add(new ProductData(data.ProductType2.Value, data.ProductName2, data.ProductCount2.GetValueOrDefault()));
            // Flat rewards are added only when positive, so 0 or negative amounts add nothing.
            // Gold and gem both use ProductType.Money and differ only by name: RewardGold 100 and
            // RewardGem 5 add Money "Gold" 100, then Money "Gem" 5.
            if (data.RewardExp > 0) ProductDatas.Add(new ProductData(ProductType.Exp, "Exp", data.RewardExp));
            if (data.RewardGold > 0) ProductDatas.Add(new ProductData(ProductType.Money, "Gold", data.RewardGold));
            if (data.RewardGem > 0) ProductDatas.Add(new ProductData(ProductType.Money, "Gem", data.RewardGem));
        }
    }

    /// <summary>
    /// Objective slot 1 is not nullable and is always read; slots 2 to 4 are optional.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class EventQuestRawData {
        [JsonProperty] public readonly string Name;
        [JsonProperty] public readonly string Group;
        [JsonProperty] public readonly string TitleKey;
        [JsonProperty] public readonly string DescKey;
        /// <summary>
        /// A missing value here stays at the enum's default rather than null.
        /// </summary>
        [JsonProperty] public readonly ObjectiveType ObjectiveType1;
        [JsonProperty] public readonly string ObjectiveTarget1;
        [JsonProperty] public readonly string ObjectiveCondition1;
        [JsonProperty] public readonly int ObjectiveCount1;
        [JsonProperty] public readonly ObjectiveType? ObjectiveType2;
        [JsonProperty] public readonly string ObjectiveTarget2;
        [JsonProperty] public readonly string ObjectiveCondition2;
        [JsonProperty] public readonly int? ObjectiveCount2;
        [JsonProperty] public readonly ObjectiveType? ObjectiveType3;
        [JsonProperty] public readonly string ObjectiveTarget3;
        [JsonProperty] public readonly string ObjectiveCondition3;
        [JsonProperty] public readonly int? ObjectiveCount3;
        [JsonProperty] public readonly ObjectiveType? ObjectiveType4;
        [JsonProperty] public readonly string ObjectiveTarget4;
        [JsonProperty] public readonly string ObjectiveCondition4;
        [JsonProperty] public readonly int? ObjectiveCount4;
        [JsonProperty] public readonly ProductType? ProductType1;
        [JsonProperty] public readonly string ProductName1;
        [JsonProperty] public readonly int? ProductCount1;
        [JsonProperty] public readonly ProductType? ProductType2;
        [JsonProperty] public readonly string ProductName2;
        [JsonProperty] public readonly int? ProductCount2;
        [JsonProperty] public readonly int RewardExp;
        [JsonProperty] public readonly int RewardGold;
        [JsonProperty] public readonly int RewardGem;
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
            // The first objective is always added, even when its columns were absent, so
            // ObjectiveDatas is never empty.
            ObjectiveDatas.Add(new ObjectiveData(data.ObjectiveType1, data.ObjectiveTarget1, data.ObjectiveCondition1, data.ObjectiveCount1));
            // Each later slot is checked on its own, so a gap does not stop the scan: slot 2 empty
            // and slot 3 set gives two objectives, with slot 3 second.
            if (data.ObjectiveType2.HasValue) ObjectiveDatas.Add(new ObjectiveData(data.ObjectiveType2.Value, data.ObjectiveTarget2, data.ObjectiveCondition2, data.ObjectiveCount2.GetValueOrDefault()));
            if (data.ObjectiveType3.HasValue) ObjectiveDatas.Add(new ObjectiveData(data.ObjectiveType3.Value, data.ObjectiveTarget3, data.ObjectiveCondition3, data.ObjectiveCount3.GetValueOrDefault()));
            if (data.ObjectiveType4.HasValue) ObjectiveDatas.Add(new ObjectiveData(data.ObjectiveType4.Value, data.ObjectiveTarget4, data.ObjectiveCondition4, data.ObjectiveCount4.GetValueOrDefault()));
            // Products and rewards are built exactly as for quest groups, in the same order.
            if (data.ProductType1.HasValue) ProductDatas.Add(new ProductData(data.ProductType1.Value, data.ProductName1, data.ProductCount1.GetValueOrDefault()));
            if (data.ProductType2.HasValue) ProductDatas.Add(new ProductData(data.ProductType2.Value, data.ProductName2, data.ProductCount2.GetValueOrDefault()));
            if (data.RewardExp > 0) ProductDatas.Add(new ProductData(ProductType.Exp, "Exp", data.RewardExp));
            if (data.RewardGold > 0) ProductDatas.Add(new ProductData(ProductType.Money, "Gold", data.RewardGold));
            if (data.RewardGem > 0) ProductDatas.Add(new ProductData(ProductType.Money, "Gem", data.RewardGem));
        }
    }
}
