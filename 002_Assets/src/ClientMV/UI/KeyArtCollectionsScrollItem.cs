/*
 * Fills a collections scroll item with key art, one pooled KeyArtView per entry of KeyArtNames.
 * The index that AddSlot and RemoveSlot receive points both into that list and to the child of
 * Content with the same index. Each slot comes from the key-art pool and goes back to it.
 */
using System.Collections.Generic;
using ClientMV.UI.DeckEditor;
using EvtaRel;
using Melvezo;
using UnityEngine;

namespace ClientMV.UI
{
    public class KeyArtCollectionsScrollItem : CollectionsScrollItem
    {
        private KeyArtCollectionsScrollData data = null;

        public override void SetData(IScrollItemData scrollData)
        {
            data = scrollData as KeyArtCollectionsScrollData;
            // A data object of another type returns before the base class is updated.
            if (data == null)
            {
                return;
            }

            base.SetData(scrollData);
        }

        protected override void AddSlot(int index)
        {
            KeyArtName keyArtName = data.KeyArtNames[index];
            Transform slot = CollectionsSlotPool.Instance.SpawnKeyArt();
            slot.SetParent(Content.GetChild(index));
            slot.localPosition = Vector3.zero;
            KeyArtView keyArtView = slot.GetComponent<KeyArtView>();
            keyArtView.SetKeyArt(keyArtName);
            SlotList.Add(slot);
        }

        protected override void RemoveSlot(int index)
        {
            // Only a Content child that holds a slot is returned to the pool.
            if (Content.GetChild(index).childCount > 0)
            {
                Transform slot = Content.GetChild(index).GetChild(0);
                CollectionsSlotPool.Instance.DespawnKeyArt(slot);
                SlotList.Remove(slot);
            }
        }

        protected override int GetTotalCount()
        {
            return data.KeyArtNames.Count;
        }
    }
}
