/*
 * Carries one collection row's data for the scroll list: names and text keys, its cards, the names
 * of cards found and owned, reward settings and image, and the open state Toggle, which
 * CollectionsScrollItem writes back on each expand or collapse.
 */
using System;
using System.Collections.Generic;
using EvtaRel.Data;
using ClientMV.Protocol;

namespace ClientMV.UI
{
    public class CollectionsScrollData : IScrollItemData
    {
        public bool Toggle { get; set; }
        public CollectionType Type { get; set; }
        public string Name { get; set; }
        public string DisplayNameKey { get; set; }
        public string TeamDescriptionKey { get; set; }
        public List<CardData> CardDataList { get; set; }
        public List<string> FindCardNameList { get; set; }
        public List<string> HaveCardNameList { get; set; }
        public ProgressRewardData Rewards { get; set; }
        public string RewardImage { get; set; }
    }
}
