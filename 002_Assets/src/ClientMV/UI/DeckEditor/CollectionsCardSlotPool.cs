/*
 * Pools reusable slot objects so collection list rows can borrow and return them instead of
 * cloning new ones each time. It keeps two separate kinds of pool. CollectionsCardSlot objects are
 * handed out in batches by Spawn(count) and returned by Despawn(list), while Transform pools hold
 * card views and empty slots. Each pool hands out a queued object first and otherwise clones its
 * sample under slots. Returned objects are deactivated and parked back under slots at the local
 * origin.
 */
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
            // This gives the rows a static access point. If more than one pool runs Awake, the
            // last one wins.
            instance = this;
        }

        public List<CollectionsCardSlot> Spawn(int count)
        {
            var list = new List<CollectionsCardSlot>(count);
            for (int i = 0; i < count; i++)
            {
                // Unlike the Transform Spawn below, nothing here calls SetActive, so a slot reused
                // from the queue is still inactive from Despawn.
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
                // SetParent keeps the world position, so the local position is zeroed to park the
                // slot at the origin of slots.
                slot.transform.localPosition = Vector3.zero;
            }
        }

        // 다른 판의 모양: 카드 슬롯(CardView)과 빈 슬롯을 Transform 으로 따로 빌려주고 돌려받습니다
        [SceneObject("./CardSample")]
        private Transform cardSample;

        [SceneObject("./EmptySlotSample")]
        private Transform emptySlotSample;

        private Queue<Transform> cardPool = new Queue<Transform>();
        private Queue<Transform> emptySlotPool = new Queue<Transform>();

        public Transform SpawnCard()
        {
            return Spawn(cardPool, cardSample);
        }

        public Transform SpawnEmptySlot()
        {
            return Spawn(emptySlotPool, emptySlotSample);
        }

        public void DespawnCard(Transform slot)
        {
            Despawn(cardPool, slot);
        }

        public void DespawnEmptySlot(Transform slot)
        {
            Despawn(emptySlotPool, slot);
        }

        public void Despawn(List<Transform> slotList)
        {
            foreach (var slot in slotList)
            {
                // The queue is chosen by whether a CardView component is present. Any Transform
                // without one goes to the empty-slot pool.
                Despawn(slot.GetComponent<CardView>() != null ? cardPool : emptySlotPool, slot);
            }
        }

        private Transform Spawn(Queue<Transform> pool, Transform sample)
        {
            var slot = pool.Count > 0 ? pool.Dequeue() : Instantiate(sample, slots);
            slot.gameObject.SetActive(true);
            return slot;
        }

        private void Despawn(Queue<Transform> pool, Transform slot)
        {
            pool.Enqueue(slot);
            slot.gameObject.SetActive(false);
            slot.SetParent(slots);
            slot.localPosition = Vector3.zero;
        }
    }
}
