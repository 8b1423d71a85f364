/*
 * Lists every arena tier in a scroll view, filled once in Start in the reverse of the repository's
 * order. Highlights the player's tier when a SetMyTier message names it.
 */
using ClientMV.Data;
using Melvezo;
using System;
using System.Linq;
using UnityEngine;

namespace ClientMV.UI.ArenaPreparation
{
    using static ClientMV.Data.DB;
    public class RatingRangeList : MVUIPartBehaviour
    {
        public class SetMyTier : MessageBase
        {
            public string Tier;
        }


        [SceneObject("./")]
        private MVScrollRect scrollRect;

        public RatingRangeList()
        {
        }

        protected override void Start()
        {
            base.Start();

            var datas = AdvancedArenaDataRepository.GetAllTierData();
            datas.Reverse();
            scrollRect.SetData(datas);
        }

        [Handler]
        private void Handler(SetMyTier msg)
        {
            int index = scrollRect.GetDataList().FindIndex(scrollData => (scrollData as AdvancedArenaTierData).Name == msg.Tier);

            if (index != -1)
            {
                // The item at the same position as the matching data is taken as that tier's row;
                // an unknown tier name changes nothing.
                var item = scrollRect.GetItemList()[index] as RatingRangeListItem;
                item.ChangeToMyTier();
            }
        }
    }
}
