/*
 * Fills a collections scroll item with card data: owned and total counts, a whole-number
 * percentage, a progress bar and a full or not-full state. It also fills each slot with a pooled
 * card view or a pooled empty slot. AddSlot and RemoveSlot take an index into CardDataList and the
 * child of Content with the same index. RemoveSlot repeats AddSlot's found-or-owned test to pick
 * the pool to return a slot to, so the find and have lists must not change between adding and
 * removing. SetEmblem prefers the name of a synergy team linked to the collection over the
 * collection's own name.
 */
using System.Collections.Generic;
using ClientMV.Localization;
using ClientMV.UI.DeckEditor;
using EvtaRel.Data;
using Melvezo;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public class CardCollectionsScrollItem : CollectionsScrollItem
    {
        private CardCollectionsScrollData data = null;

        public override void SetData(IScrollItemData scrollData)
        {
            data = scrollData as CardCollectionsScrollData;
            // A data object of another type leaves every label, the bar and the base state as they
            // were.
            if (data == null)
            {
                return;
            }

            base.SetData(scrollData);
            cardCountText.CheckDefaultFont().text = string.Format("{0}/{1}", data.HaveCardNameList.Count, data.CardDataList.Count);
            descriptionText.SetTextTranslator(data.TeamDescriptionKey);
            // Owned over total: 3 of 8 cards gives 0.375, shown as "37%" because the cast cuts off
            // the fraction. An empty card list gives 0, so nothing is divided by zero.
            float collectionsRate = data.CardDataList.Count > 0 ? (float)data.HaveCardNameList.Count / data.CardDataList.Count : 0;
            findPercentText.CheckDefaultFont().text = string.Format("{0}%", (int)(collectionsRate * 100));
            progressBar.Value = collectionsRate;

            // Approximately allows for float error, so a ratio like 8/8 counts as full.
            progressSelector.Set(progressBar.Value.Approximately(1) ? "IsFull" : "IsNotFull");
        }

        protected override void AddSlot(int index)
        {
            string cardName = data.CardDataList[index].name;
            bool isFind = data.FindCardNameList.Contains(cardName);
            bool isHave = data.HaveCardNameList.Contains(cardName);
            // A card that is found or owned gets a card view, and one that is found but not owned
            // is drawn in grayscale. Any other card shows only an empty slot.
            if (isFind || isHave)
            {
                Transform slot = CollectionsSlotPool.Instance.SpawnCard();
                slot.SetParent(Content.GetChild(index));
                slot.localPosition = Vector3.zero;
                CardView cardView = slot.GetComponent<CardView>();
                cardView.Set(data.CardDataList[index]);
                cardView.IsGrayscale = isHave == false;
                SlotList.Add(slot);
            }
            else
            {
                Transform slot = CollectionsSlotPool.Instance.SpawnEmptySlot();
                slot.transform.SetParent(Content.GetChild(index));
                slot.transform.localPosition = Vector3.zero;
                SlotList.Add(slot);
            }
        }

        protected override void RemoveSlot(int index)
        {
            // A Content child with no children holds no slot, so there is nothing to return to a
            // pool.
            if (Content.GetChild(index).childCount > 0)
            {
                Transform slot = Content.GetChild(index).GetChild(0);
                string cardName = data.CardDataList[index].name;
                bool isFind = data.FindCardNameList.Contains(cardName);
                bool isHave = data.HaveCardNameList.Contains(cardName);
                if (isFind || isHave)
                {
                    CollectionsSlotPool.Instance.DespawnCard(slot);
                }
                else
                {
                    CollectionsSlotPool.Instance.DespawnEmptySlot(slot);
                }
                SlotList.Remove(slot);
            }
        }

        protected override int GetTotalCount()
        {
            return data.CardDataList.Count;
        }

        protected override int GetProgressCount()
        {
            return data.HaveCardNameList.Count;
        }

        protected override void SetEmblem()
        {
            EmblemSelector.SetActive(true);
            string emblemName = data.Name;
            // When a synergy team is tied to this collection, its name is the emblem state tried
            // instead of the collection name.
            SynergyData minionTeamData = ClientMV.Data.DB.SynergyDataRepository.GetSynergyTeamByCollectionMinion(data.Name);
            if (minionTeamData != null)
            {
                emblemName = minionTeamData.Name;
            }
            // The emblem stays visible only if Set reports a state for the chosen name.
            bool isExistEmblem = EmblemSelector.Set(emblemName);
            EmblemSelector.SetActive(isExistEmblem);
        }
    }
}
