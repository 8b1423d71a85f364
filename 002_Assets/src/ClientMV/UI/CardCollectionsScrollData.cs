/*
 * Scroll data for a card collection list: card data plus two lists of card names. None are
 * initialized here, so they stay null until assigned.
 */
using System.Collections.Generic;
using EvtaRel.Data;

namespace ClientMV.UI
{
    public class CardCollectionsScrollData : CollectionsScrollData
    {
        public List<CardData> CardDataList { get; set; }
        public List<string> FindCardNameList { get; set; }
        public List<string> HaveCardNameList { get; set; }

    }
}
