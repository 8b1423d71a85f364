/*
 * Loads every Blitz Challenge tier into a scroll view on Start, in reverse of the repository's
 * order. When a SetMyTier message arrives, it highlights that tier's row. The handler finds the
 * tier by Name in the scroll data and uses the same index into the item list, so the data list and
 * item list must line up one to one.
 */
using ClientMV.Data;
using System;
using System.Collections.Generic;
using Melvezo;

namespace ClientMV.UI.BlitzChallenge
{
    using static ClientMV.Data.DB;
    public class BlitzChallengeRatingRangeList : MVUIPartBehaviour
    {
        [SceneObject("./")]
        private MVScrollRect scrollRect;

        protected override void Start()
        {
            base.Start();

            List<BlitzChallengeTierData> tierDatas = BlitzChallengeDataRepository.GetAllTierData();
            tierDatas.Reverse();

            scrollRect.SetData(tierDatas);
        }

        public class SetMyTier : MessageBase
        {
            public string Tier;
        }

        [Handler]
        private void Handler(SetMyTier msg)
        {
            int idx = this.scrollRect.GetDataList().FindIndex((IScrollItemData scrollData) =>
            {
                return (scrollData as BlitzChallengeTierData).Name == msg.Tier;
            });

            // A tier name that matches no entry leaves every row unhighlighted.
            if (idx != -1)
                (this.scrollRect.GetItemList()[idx] as BlitzChallengeRatingRangeListItem).ChangeToMyTier();
        }
    }
}
