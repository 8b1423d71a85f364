/*
 * Holds the data and view for a scroll row of personal chest cards with remaining and total
 * counts. Awake builds one CardCountItem per child of the row. SetData fills the first slots from
 * CardInfoList in order and hides the slots that get no entry.
 */
using System.Collections.Generic;
using Melvezo;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI.Shop
{
    using static ClientMV.Data.DB;

    public class PersonalChestScrollData : IScrollItemData
    {
        /// <summary>
        /// Each entry fills one child slot in order; entries beyond the child count are not shown.
        /// </summary>
        public List<CardInfo> CardInfoList = new List<CardInfo>();
        public class CardInfo
        {
            public string CardName;
            public int TotalCount;
            public int RemainCount;
            public bool IsMyCard;
        }
    }

    public class PersonalChestScrollItem : ScrollItem
    {
        public class CardCountItem
        {
            public GameObject GameObject;
            public CardView CardView;
            public Text CountText;
            public GameObject NoHaveCard;
        }

        private List<CardCountItem> itemList;

        [SerializeField]
        private Color enableColor;

        [SerializeField]
        private Color disableColor;

        protected override void Awake()
        {
            base.Awake();

            this.itemList = new List<CardCountItem>();
            // Each child is expected to hold a CardView, a Text_Number and a RecommendCard object.
            for (int i = 0; i < this.transform.childCount; i++)
            {
                var childTrans = this.transform.GetChild(i);
                this.itemList.Add(new CardCountItem()
                {
                    GameObject = childTrans.gameObject,
                    CardView = childTrans.GetComponentInChildren<CardView>(),
                    CountText = childTrans.FindChildByName<Text>("Text_Number"),
                    NoHaveCard = childTrans.FindChildByName("RecommendCard").gameObject,
                });
            }
        }

        PersonalChestScrollData data = null;
        public override void SetData(IScrollItemData scrollData)
        {
            // The as-cast yields null for any other IScrollItemData type.
            this.data = scrollData as PersonalChestScrollData;
            for (int i = 0; i < this.itemList.Count; i++)
            {
                if (i < this.data.CardInfoList.Count)
                {
                    var info = this.data.CardInfoList[i];
                    this.itemList[i].GameObject.SetActive(true);
                    this.itemList[i].CardView.Set(CardDataRepository.GetCardData(info.CardName), 1);
                    // An exhausted card is gray and its count uses disableColor; RemainCount 0
                    // with TotalCount 3 shows "0 / 3".
                    this.itemList[i].CardView.IsGrayscale = info.RemainCount == 0;

                    this.itemList[i].CountText.color = info.RemainCount != 0 ? this.enableColor : this.disableColor;
                    this.itemList[i].CountText.text = string.Format("{0} / {1}", info.RemainCount, info.TotalCount);

                    this.itemList[i].CountText.SetActive(true);
                    // The RecommendCard marker shows when IsMyCard is false.
                    this.itemList[i].NoHaveCard.SetActive(!info.IsMyCard);
                }
                else
                {
                    this.itemList[i].GameObject.SetActive(false);
                }
            }
        }
    }
}
