/*
 * Shows guild chat as a virtual list built on a ScrollRect. Each chat entry gets an empty slot,
 * named after its chat index and sized to the entry's measured height, and a pooled visual item is
 * attached only while that slot overlaps the viewport. Message handlers only queue batches of chat
 * data. A coroutine, started when the guild is joined, takes one batch per pass, measures and
 * creates the slots, adds them at the bottom or the top, then calls UpdateItem. LateUpdate calls
 * UpdateItem again whenever the content moves, so items scrolled out of view go back to the pool.
 */
using Melvezo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ClientMV.UI.Guild
{
    public class GuildChatScrollRect : ScrollRect
    {
        /// <summary>
        /// One batch of chat entries waiting for slots; Insert true puts the slots above the
        /// existing ones as older history, false appends them at the bottom.
        /// </summary>
        public class ScrollItemCreateData
        {
            public List<IChatData> DataList;

            public bool            Insert;
        }

        [SceneObject("./SlotSample")]
        private Transform                           slotSample;

        [SceneObject("./ScrollItemPool")]
        private GuildChatScrollItemPool             itemPool;

        private Chore                               slotCreateChore;
        /// <summary>
        /// With a content height of 1000 and a localPosition.y of -800 the sum is 200, which is
        /// under 250, so ending a drag there requests older chat.
        /// </summary>
        private float                               overScroll           = 250f;
        /// <summary>
        /// Last content position LateUpdate saw, so UpdateItem runs only on frames where the
        /// content actually moved.
        /// </summary>
        private Vector3                             beforeContentPos     = Vector3.zero;

        /// <summary>
        /// Filled by the handlers and drained by SlotCreateChore, so measuring and layout are
        /// spread over frames instead of running inside a message handler.
        /// </summary>
        private Queue<ScrollItemCreateData>         slotCreateQueue      = new Queue<ScrollItemCreateData>();
        /// <summary>
        /// Every entry that has had a slot created, in arrival order rather than display order;
        /// UpdateItem finds an entry here by ChatIndex.
        /// </summary>
        private List<IChatData>                     dataList             = new List<IChatData>();

        protected override void Awake()
        {
            base.Awake();

            if (GameSystem.IsInitialized)
                GameSystem.RegisterObject(this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (slotCreateChore != null)
                slotCreateChore.Cancel();

            if (GameSystem.IsInitialized)
                GameSystem.UnregisterObject(this);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);

            
            if (content.sizeDelta.y + content.localPosition.y < overScroll)
                new GuildMessage.RequestPrevChatDataList().Request(this);
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();
            if (content != null && beforeContentPos != content.localPosition)
            {
                beforeContentPos = content.localPosition;
                this.UpdateItem();
            }
            

        }


        #region Handler

        [Handler]
        private void OnHandler(GuildMessage.JoiningGuild msg)
        {
            // 길드 입장.
            if (slotCreateChore == null)
                slotCreateChore = Chore.Execute(SlotCreateChore);

            if (msg.IsJoin)
            {
                new GuildMessage.RequestChatDataList().Request(this);
            }
            else
            {
                // 길드 탈퇴.
                if (content != null)
                {
                    // Leaving the guild drops queued batches, known data, every slot and the
                    // scroll offset, so the next join starts from an empty list.
                    slotCreateQueue.Clear();
                    dataList.Clear();
                    
                    content.ClearChildren();
                    
                    this.content.anchoredPosition = Vector2.zero;
                }
            }

        }

        [ReplyHandler]
        private void OnHandler(GuildMessage.RequestChatDataList msg)
        {
            slotCreateQueue.Enqueue(new ScrollItemCreateData
            {
                DataList = msg.ChatDataList,
                Insert = false
            });
        }
        
        [ReplyHandler]
        private void OnHandler(GuildMessage.RequestPrevChatDataList msg)
        {
            // The code treats the last appendCount entries of the reply as ones already held. For
            // example, a reply [A,B,C,D,E] with 2 held entries becomes [A,B,C] and then [C,B,A].
            // Each slot is moved to the top in turn, so A, B, C end up above the existing slots in
            // that order.
            int appendCount = dataList?.Count ?? 0;
            List<IChatData> insertDataList = new List<IChatData>(msg.ChatDataList);
            insertDataList.RemoveRange(insertDataList.Count - appendCount, appendCount);
            insertDataList.Reverse();
            
            slotCreateQueue.Enqueue(new ScrollItemCreateData
            {
                DataList = insertDataList,
                Insert = true
            });
        }

        [Handler]
        private void OnHandler(GuildMessage.ReceiveChatData msg)
        {
            slotCreateQueue.Enqueue(new ScrollItemCreateData
            {
                DataList = new List<IChatData> {msg.ChatData},
                Insert = false
            });
        }

        [Handler]
        private void OnHandler(GuildMessage.RemoveChatItem msg)
        {
            this.RemoveChatScrollItem(msg.ChatIndex);
        }

        [Handler]
        private void OnHandler(GuildMessage.UpdateChatItem msg)
        {
            UpdateChatScrollItem(msg.ChatIndex, msg.ChatData);
        }

        #endregion Handler


        /// <summary>
        /// Builds each slot's rect in the viewport's space by offsetting it by the slot and content
        /// positions, then tests it against viewRect. A slot outside the view returns its item to
        /// the pool. A slot inside the view with no item gets one from the pool for its chat type,
        /// filled and stretched to the slot's height.
        /// </summary>
        private void UpdateItem()
        {
            for (int i = 0; i < content.childCount; ++i)
            {
                Transform slot = content.GetChild(i);
                // Slot names must parse as integers; CreateSlot names every slot after its chat
                // index.
                int index = int.Parse(slot.name);

                IChatData data = dataList.Find(data => data.ChatIndex == index);

                Rect slotRect = (slot as RectTransform).rect;
                slotRect.position += (Vector2)slot.localPosition + (Vector2)content.localPosition;

                var scrollItem = slot.GetComponentInChildren<ScrollItem>();

                bool outside = !viewRect.rect.Overlaps(slotRect);
                if (outside)
                {
                    if (scrollItem != null)
                        itemPool.Enqueue(data.ChatType, scrollItem);
                }
                else
                {
                    if (scrollItem == null)
                    {
                        
                        // A visible slot whose index is no longer in dataList is destroyed instead
                        // of being filled.
                        if (data is null)
                        {
                            Destroy(slot.gameObject);
                            continue;
                        }

                        scrollItem = itemPool.Dequeue(data.ChatType);

                        scrollItem.Index = index;
                        scrollItem.transform.SetParent(slot);
                        scrollItem.transform.localPosition = Vector3.zero;
                        scrollItem.transform.localScale = Vector3.one;

                        scrollItem.SetData(data);
                        scrollItem.SetActive(true);

                        var itemRect = scrollItem.transform as RectTransform;
                        if (itemRect != null)
                            itemRect.sizeDelta = itemRect.sizeDelta.OverrideY(slotRect.height);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the entry in dataList and refreshes the attached item, if there is one. An
        /// off-screen slot has no item, so the new data shows once UpdateItem attaches one from
        /// dataList.
        /// </summary>
        private void UpdateChatScrollItem(long index, IChatData data)
        {
            var idx = dataList.FindIndex(chatData => chatData.ChatIndex == data.ChatIndex);
            if (idx != -1)
            {
                dataList[idx] = data;
            }

            var findchild = content.FindChildByName(index.ToString());
            if (findchild != null)
            {
                var scrollItem = findchild.GetComponentInChildren<ScrollItem>();
                if (scrollItem != null)
                    scrollItem.SetData(data);
            }
        }

        private System.Collections.IEnumerator SlotCreateChore()
        {
            while (true)
            {
                yield return null;

                // A batch stays queued while the object is inactive and is handled once it becomes
                // active again.
                if (slotCreateQueue.Count == 0 || !gameObject.activeInHierarchy)
                    continue;

                var createData = slotCreateQueue.Dequeue();

                List<Transform> slotList = new List<Transform>();

                foreach (var data in createData.DataList)
                {
                    dataList.Add(data);

                    // The pool's sample item is filled with each entry only to measure its height.
                    var sample = itemPool.GetScrollItemSample(data.ChatType);
                    sample.SetData(data);

                    // Waits for display and one more frame so the sample's layout is up to date
                    // before its Height is read.
                    yield return WaitFor.OnDisplaying();
                    yield return null;

                    slotList.Add(CreateSlot(data.ChatIndex, (sample as IHeight).Height));

                }

                // Slots are parented only after the whole batch is measured, so the batch appears
                // together.
                foreach (var slot in slotList)
                {
                    slot.SetParent(content);
                    slot.localPosition = Vector3.zero;
                    slot.localScale = Vector3.one;

                    if (createData.Insert)
                        slot.SetAsFirstSibling();
                }

                // Lets the layout place the new slots before UpdateItem tests them for overlap.
                yield return WaitFor.OnDisplaying();
                yield return null;

                UpdateItem();
            }
        }

        private Transform CreateSlot(long index, float height)
        {
            var slot = Instantiate(slotSample);
            slot.SetActive(true);
            var slotRect = slot as RectTransform;
            if (slotRect != null)
                slotRect.sizeDelta = slotRect.sizeDelta.OverrideY(height);
            slot.name = index.ToString();

            return slot;
        }

        private void AddChatScrollItem(ScrollItem item, long chatIndex, bool insert)
        {
            var trans = item.transform;
            trans.SetParent(content);
            trans.localPosition = Vector3.zero;
            trans.localScale = Vector3.one;

            if (insert)
                trans.SetAsFirstSibling();
        }

        /// <summary>
        /// Detaching first takes the slot out of content's children at once, so UpdateItem's loop
        /// no longer visits it; its dataList entry is left in place.
        /// </summary>
        private void RemoveChatScrollItem(long index)
        {
            var findchild = content.FindChildByName(index.ToString());
            if (findchild != null)
            {
                findchild.transform.parent = null;
                findchild.gameObject.DestroySelf();
            }
        }
    }
}
