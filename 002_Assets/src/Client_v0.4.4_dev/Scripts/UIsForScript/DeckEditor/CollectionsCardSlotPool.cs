using System.Collections.Generic;
using Melvezo;
using UnityEngine;

namespace ClientMV.UI.DeckEditor
{
    /// <summary>
    /// 컬렉션 목록 줄(CollectionsScrollItem)들이 나눠 쓰는 카드 슬롯 풀. (CollectionsSlotPool 과 같은 방식)
    /// </summary>
    public class CollectionsCardSlotPool : MVUIPartBehaviour
    {
        [SceneObject("./CardSlotSample")]
        private CollectionsCardSlot slotSample;

        [SceneObject("./Slots")]
        private Transform slots;

        public static CollectionsCardSlotPool Instance
        {
            get { return instance; }
        }

        private static CollectionsCardSlotPool instance;

        private Queue<CollectionsCardSlot> slotPool = new Queue<CollectionsCardSlot>();

        protected override void Awake()
        {
            base.Awake();
            instance = this;
        }

        public List<CollectionsCardSlot> Spawn(int count)
        {
            var list = new List<CollectionsCardSlot>(count);
            for (int i = 0; i < count; i++)
            {
                list.Add(slotPool.Count > 0 ? slotPool.Dequeue() : Instantiate(slotSample, slots));
            }
            return list;
        }

        public void Despawn(List<CollectionsCardSlot> slotList)
        {
            foreach (var slot in slotList)
            {
                slotPool.Enqueue(slot);
                slot.SetActive(false);
                slot.transform.SetParent(slots);
                slot.transform.localPosition = Vector3.zero;
            }
        }
    }
}
