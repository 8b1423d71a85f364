/*
 * Pools the three kinds of slot objects in the deck editor's collection view: card, empty slot,
 * and key art. Each kind is cloned from its own sample under the shared Slots parent. The Spawn
 * methods dequeue a pooled Transform or instantiate a fresh clone. Despawning parks an object back
 * under Slots at local origin, and Despawn(list) sorts a mixed list into the right pools by
 * component.
 */
using System.Collections.Generic;
using ClientMV.Data;
using Melvezo;
using IxmeZa;
using UnityEngine;

namespace ClientMV.UI.DeckEditor
{
    public class CollectionsSlotPool : MVUIPartBehaviour
    {
        [SceneObject("./CardSample")]
        private GameObject cardSample;
        
        [SceneObject("./EmptySample")]
        private GameObject emptySample;
        
        [SceneObject("./Slots")]
        private Transform slots;
        
        [SceneObject("./KeyArtSample")]
        private GameObject keyArtSample;

        public static CollectionsSlotPool Instance
        {
            get { return instance; }
        }
        
        /// <summary>
        /// Assigned in Awake and overwritten by any later instance that wakes; null before the
        /// first one.
        /// </summary>
        private static CollectionsSlotPool instance;

        private Queue<Transform> cardPool = new Queue<Transform>();
        private Queue<Transform> emptyPool = new Queue<Transform>();
        private Queue<Transform> keyArtPool = new Queue<Transform>();

        protected override void Awake()
        {
            base.Awake();
            instance = this;
        }
        
        /// <summary>
        /// A pooled object comes back parented to Slots at local origin, as it was parked, so the
        /// caller must place it. A new clone is also created under Slots.
        /// </summary>
        public Transform SpawnCard()
        {
            if (cardPool.Count > 0)
            {
                return cardPool.Dequeue();
            }
            
            Transform card = Instantiate(cardSample.gameObject, slots).transform;
            return card;
        }

        public Transform SpawnEmptySlot()
        {
            if (emptyPool.Count > 0)
            {
                return emptyPool.Dequeue();
            }

            Transform emptySlot = Instantiate(emptySample.gameObject, slots).transform;
            return emptySlot;
        }

        /// <summary>
        /// No duplicate check is made: the same Transform despawned twice is queued twice, so each
        /// object should be despawned once per spawn.
        /// </summary>
        public void DespawnCard(Transform obj)
        {
            cardPool.Enqueue(obj);
            obj.transform.SetParent(slots);
            obj.transform.localPosition = Vector3.zero;
        }

        public void DespawnEmptySlot(Transform obj)
        {
            emptyPool.Enqueue(obj);
            obj.transform.SetParent(slots);
            obj.transform.localPosition = Vector3.zero;
        }
        
        public Transform SpawnKeyArt()
        {
            if (keyArtPool.Count > 0)
            {
                return keyArtPool.Dequeue();
            }

            Transform keyArt = Instantiate(keyArtSample.gameObject, slots).transform;
            return keyArt;
        }

        public void DespawnKeyArt(Transform obj)
        {
            keyArtPool.Enqueue(obj);
            obj.transform.SetParent(slots);
            obj.transform.localPosition = Vector3.zero;
        }
        
        /// <summary>
        /// Objects are classified in order: CardView first, then KeyArtView, and anything else goes
        /// to the empty-slot pool. An object with both views goes to the card pool.
        /// </summary>
        public void Despawn(List<Transform> list)
        {
            foreach (var item in list)
            {
                if (item.GetComponent<CardView>() != null)
                {
                    DespawnCard(item);
                }
                else if (item.GetComponent<KeyArtView>() != null)
                {
                    DespawnKeyArt(item);
                }
                else
                {
                    DespawnEmptySlot(item);
                }
            }
        }
    }
}
