/*
 * A ScrollRect that keeps one slot object per data entry and gives a ScrollItem only to slots that
 * overlap the viewport. Items are taken from a pool, or instantiated from itemSample, and parented
 * into their slot. SetData and UpdateData rebuild the slots, then a Chore coroutine waits a frame
 * and for display before filling items. Any content movement (value change, position change seen
 * in LateUpdate, pointer down) runs UpdateItem again, which recycles off-screen items. MoveToItem
 * computes a content position for a slot, clamps it to the scroll range, then tweens or jumps
 * there and raises OnIndexChanged. With snapToItem set, ending a drag picks a new index and moves
 * to it.
 */
using DG.Tweening;
using Melvezo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace ClientMV.UI
{
    public abstract class ScrollItem : MVUIPartBehaviour, IScrollItem
    {
        /// <summary>
        /// This is -1 until the item is bound to a slot, and UpdateItem sets it back to -1 when it
        /// returns the item to the pool.
        /// </summary>
        private int index = -1;

        public int Index { get => index; set => index = value; }

        public abstract void SetData(IScrollItemData scrollData);

        /// <summary>
        /// Builds a new ScrollUpdateData on each call and passes it to the data overload.
        /// </summary>
        public virtual void UpdateItem(MVScrollRect mvScrollRect)
        {
            UpdateItem(mvScrollRect.GetScrollUpdateData());
        }

        /// <summary> 스크롤 위치가 바뀔 때마다 불립니다 (UpdateItem(MVScrollRect) 를 덮어쓰지 않은 항목) </summary>
        public virtual void UpdateItem(MVScrollRect.ScrollUpdateData updateData)
        {

        }
    }

    public class MVScrollRect : ScrollRect, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        UnityEngine.UI.HorizontalOrVerticalLayoutGroup contentLayoutGroup = default;
        [SerializeField]
        UnityEngine.GameObject slotSample = default;
        [SerializeField]
        UnityEngine.GameObject itemSample = default;
        [SerializeField]
        bool touchIsStop = true;
        [SerializeField]
        bool isDrawAll = false;
        [SerializeField]
        bool snapToItem = false;
        [SerializeField]
        float speedRate = 1f;
        [SerializeField]
        SnapPosition snapPosition = SnapPosition.Front;

        /// <summary>
        /// Lowest and highest Index among bound items. Both are -1 until the first fill and are
        /// recomputed after each sort of itemList.
        /// </summary>
        int minUsedIndex = -1;
        int maxUsedIndex = -1;
        /// <summary>
        /// The index the view counts as aligned, chosen by snapPosition from the bound range.
        /// SnapToItem uses it as the base for velocity steps.
        /// </summary>
        int snappedIndex = 0;
        float dragStartTime = default;
        /// <summary>
        /// float.MaxValue on both axes means no drag is recorded. OnPointerUp only snaps while this
        /// holds, so a plain tap snaps there and a drag snaps in OnEndDrag.
        /// </summary>
        Vector2 dragStartPos = Vector2.one * float.MaxValue;
        [System.Serializable]
        public class ScrollRectIntEvent : UnityEvent<int> { }

        readonly Vector2 MAX_VALUE = Vector2.one * float.MaxValue;

        /// <summary>
        /// This is -1 when there is no data.
        /// </summary>
        private int MaxIndex => this.dataList.Count - 1;
        /// <summary>
        /// The last index a move aimed at. MoveToNextItem, MoveToPrevItem and short drags step from
        /// it.
        /// </summary>
        public int TargetIndex { get; private set; }

        ScrollRectIntEvent onIndexChanged = new ScrollRectIntEvent();

        /// <summary> 항목이 스크롤 위치에 따라 모양을 바꿀 때 쓰는 값: 내용/보이는 영역, 슬롯 크기, 슬롯 간격 </summary>
        public class ScrollUpdateData
        {
            public RectTransform Content;
            public RectTransform View;
            public Vector2 SlotSize;
            public float Spacing;
        }

        public ScrollUpdateData GetScrollUpdateData()
        {
            return new ScrollUpdateData
            {
                Content = content,
                View = viewRect,
                SlotSize = slotSample != null ? ((RectTransform)slotSample.transform).rect.size : Vector2.zero,
                Spacing = contentLayoutGroup != null ? contentLayoutGroup.spacing : 0f,
            };
        }

        public enum SnapPosition
        {
            Front,
            Center,
            Back,
            /// <summary>
            /// Top is an alias with the same value as Front.
            /// </summary>
            Top = Front,
        }

        public ScrollRectIntEvent OnIndexChanged
        {
            get => onIndexChanged;
            set => onIndexChanged = value;
        }

        Tweener contentTween;

        public System.Action OnDragEnd { get; set; }

        private List<GameObject> slotList = new List<GameObject>();

        private Queue<ScrollItem> ItemPool = new Queue<ScrollItem>();

        private List<ScrollItem> itemList = new List<ScrollItem>();

        private List<IScrollItemData> dataList = new List<IScrollItemData>();

        private Vector3 beforeContentPos = Vector3.zero;

        /// <summary>
        /// At most one of each runs at a time, because starting a new one cancels the running one.
        /// </summary>
        private Chore updateChore;
        private Chore moveChore;

        protected override void Awake()
        {
            base.Awake();

            if (GameSystem.IsInitialized)
            {
                GameSystem.RegisterObject(this);
            }

            onValueChanged.AddListener((Vector2 vec2) =>
            {
                UpdateItem();
            });
        }

        protected override void OnDestroy()
        {
            if (updateChore != null)
            {
                // Stops pending fills and moves, so their coroutines do not keep going after this
                // object is gone.
                if (updateChore.IsExecuting)
                {
                    updateChore.Cancel();
                }
            }

            if (moveChore != null)
            {
                if (moveChore.IsExecuting)
                {
                    moveChore.Cancel();
                }
            }

            if (GameSystem.IsInitialized)
            {
                GameSystem.UnregisterObject(this);
            }
        }

        public override void OnBeginDrag(PointerEventData eventData)
        {
            if (touchIsStop)
            {
                StopMovement();
            }

            base.OnBeginDrag(eventData);
            // The start position and time are the inputs for SnapToItem's drag distance and speed.
            dragStartPos = content.localPosition;
            dragStartTime = Time.time;
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            base.OnEndDrag(eventData);

            SnapToItem();

            // Sets the sentinel back so the next pointer-up without a drag snaps again.
            dragStartPos = MAX_VALUE;
            this.OnDragEnd?.Invoke();
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (touchIsStop)
            {
                StopMovement();
            }
            UpdateItem();
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (touchIsStop)
            {
                // Snaps only when no drag is recorded. This is a touch that stopped the movement
                // and then let go.
                if (dragStartPos == MAX_VALUE)
                {
                    SnapToItem();
                }
            }
        }

        protected override void LateUpdate()
        {
            base.LateUpdate();

            if (content != null)
            {
                // Any change of content position since the last check refreshes the items,
                // whatever moved the content.
                if (beforeContentPos != content.localPosition)
                {
                    beforeContentPos = content.localPosition;
                    UpdateItem();
                }
            }
        }

        public override void StopMovement()
        {
            base.StopMovement();
            if (contentTween != null)
            {
                // Kill(false) stops the tween where it is and does not complete it, so its
                // OnComplete callback does not raise OnIndexChanged.
                contentTween.Kill(false);
            }
            if (moveChore != null && moveChore.IsExecuting && !moveChore.IsOnStack)
            {
                moveChore.Cancel();
            }
        }

        /// <summary>
        /// Returns the internal list itself, so changes made by the caller affect the scroll.
        /// </summary>
        public List<ScrollItem> GetItemList()
        {
            return this.itemList;
        }

        public List<IScrollItemData> GetDataList()
        {
            return this.dataList;
        }

        public List<IScrollItemData> GetData()
        {
            return GetDataList();
        }

        /// <summary> 보이던 항목을 풀로 돌리고 움직임을 멈춥니다 (새 데이터를 넣기 전에 부릅니다) </summary>
        public void Init()
        {
            ClearItemList();
            StopMovement();
        }

        public void SetData<T>(List<T> dataList) where T : IScrollItemData
        {
            ClearItemList();
            UpdateData(dataList);
            // A duration of 0 jumps to the front at once.
            MoveToFront(0);
        }

        public void SetData<T>(List<T> dataList, int startIndex, float duration = 0) where T : IScrollItemData
        {
            ClearItemList();
            UpdateData(dataList);
            this.MoveToItem(startIndex, duration);
        }

        /// <summary> SetData(dataList, CenterFactor, startIndex): 시작 항목을 보이는 영역 가운데(0.5, 0.5)에 둡니다 </summary>
        public Vector2 CenterFactor => new Vector2(0.5f, 0.5f);

        /// <summary> factor: 시작 항목을 둘 보이는 영역 안의 위치 (0 = 앞, 0.5 = 가운데, 1 = 뒤) </summary>
        public void SetData<T>(List<T> dataList, Vector2 factor, int startIndex) where T : IScrollItemData
        {
            ClearItemList();
            UpdateData(dataList);
            float value = horizontal ? factor.x : factor.y;
            // Only the component on the scroll axis counts, x when horizontal and y otherwise. For
            // example, 0.3 gives Front, exactly 0.5 gives Center and 0.8 gives Back.
            SnapPosition snapPos = value < 0.5f ? SnapPosition.Front : (value > 0.5f ? SnapPosition.Back : SnapPosition.Center);
            this.MoveToItem(startIndex, snapPos, 0f);
        }

        private void ClearItemList()
        {
            // Returns every bound item to the pool. Each item keeps its old Index until it is
            // bound again.
            while (itemList.Count > 0)
            {
                ScrollItem item = itemList[0];
                item.transform.SetParent(content);
                item.SetActive(false);
                itemList.Remove(item);
                ItemPool.Enqueue(item);
            }
        }

        public void UpdateData<T>(List<T> dataList) where T : IScrollItemData
        {
            this.dataList.Clear();
            // Copies the entries, so the caller's list object is not kept here.
            dataList.ForEach((data) =>
            {
                this.dataList.Add(data);
            });

            // Slots are resized before the empty check, so an empty list removes every slot.
            UpdateSlotList();

            if (dataList.Count == 0)
            {
                return;
            }

            if (updateChore != null)
            {
                if (updateChore.IsExecuting)
                {
                    updateChore.Cancel();
                }
            }

            // The fill is deferred to the coroutine. With isDrawAll it binds every slot, otherwise
            // only the visible ones.
            updateChore = Chore.Execute(IUpdateItem());
        }

        /// <summary>
        /// Rebinds data to items that are already bound, by their Index. Use it after changing
        /// entries in place. dataList must still have an entry at every bound index.
        /// </summary>
        public void UpdateItemList()
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                int index = itemList[i].Index;
                itemList[i].SetData(dataList[index]);
            }
        }

        private void UpdateSlotList()
        {
            int nowSize = slotList.Count;

            // Removes slots from the front. For example, with 5 slots and 3 entries MaxIndex is 2,
            // so three slots are removed leaving 2. The next loop then adds 2 - 2 + 1 = 1, ending
            // at 3 slots.
            for (int i = 0; i < (nowSize - MaxIndex); ++i)
            {
                if (slotList.Count <= 0)
                {
                    break;
                }

                var slot = slotList[0];
                slotList.Remove(slot);
                GameObject.DestroyObject(slot);
            }
            nowSize = slotList.Count;
            for (int i = 0; i <= MaxIndex - nowSize; ++i)
            {
                var slot = GameObject.Instantiate(slotSample, content);
                slot.SetActive(true);
                slotList.Add(slot);
            }
            for (int i = 0; i < slotList.Count; i++)
            {
                // Slot names are set to their positions, "0", "1" and so on.
                slotList[i].name = i.ToString();
            }
        }

        private IEnumerator IUpdateItem()
        {
            // Waits one frame and then for display, so the layout has a chance to place the new
            // slots before their rects are read.
            yield return null;
            yield return WaitFor.OnDisplaying();

            if (isDrawAll)
            {
                DrawAllItem();
            }
            else
            {
                UpdateItem();
            }
        }

        /// <summary>
        /// Binds an item to every slot that lacks one, with no viewport test, and never returns
        /// items to the pool.
        /// </summary>
        private void DrawAllItem(bool isForcedMove = false)
        {
            if (slotList == null)
            {
                return;
            }

            for (int i = 0; i < slotList.Count; ++i)
            {
                GameObject slot = slotList[i];

                Rect itemRect = (slot.transform as RectTransform).rect;
                itemRect.position += (Vector2)slot.transform.localPosition + (Vector2)content.localPosition;

                ScrollItem item = slot.GetComponentInChildren<ScrollItem>();

                if (item != null)
                {
                    continue;
                }

                // Reuses a pooled item when there is one, and otherwise instantiates itemSample
                // under content.
                item = ItemPool.Count <= 0 ? GameObject.Instantiate(itemSample, content).GetComponent<ScrollItem>() : ItemPool.Dequeue();
                item.Index = i;
                item.transform.SetParent(slotList[i].transform);
                item.SetActive(true);
                item.transform.localPosition = Vector3.zero;
                item.SetData(dataList[i]);
                itemList.Add(item);
            }

            if (itemList.Count > 0)
            {
                itemList.Sort((ScrollItem a, ScrollItem b) =>
                {
                    return a.Index.CompareTo(b.Index);
                });

                // After sorting, the first and last items give the bound index range.
                minUsedIndex = itemList[0].Index;
                maxUsedIndex = itemList[itemList.Count - 1].Index;
            }

            UpdateSnapedIndex();
            itemList.ForEach((item) => item.UpdateItem(this));
        }

        private void UpdateItem(bool isForcedMove = false)
        {
            if (slotList == null)
            {
                return;
            }
            if (isDrawAll)
            {
                return;
            }
            for (int i = 0; i < slotList.Count; ++i)
            {
                GameObject slot = slotList[i];
                if (slot == null)
                {
                    continue;
                }

                RectTransform slotTransform = slot.transform as RectTransform;
                if (slotTransform == null)
                {
                    continue;
                }

                Rect itemRect = slotTransform.rect;
                itemRect.position += (Vector2)slot.transform.localPosition + (Vector2)content.localPosition;

                ScrollItem item = slot.GetComponentInChildren<ScrollItem>();

                // The slot rect is shifted by the slot and content local positions, and this flag
                // is true when it does NOT overlap the viewport. Such a slot gives its item back
                // to the pool.
                bool hasOverlap = !viewRect.rect.Overlaps(itemRect);

                if (hasOverlap)
                {
                    // During a forced move, off-screen items stay bound for this pass.
                    if (item != null && !isForcedMove)
                    {
                        item.SetActive(false);
                        item.transform.SetParent(content);
                        item.Index = -1;
                        this.itemList.Remove(item);
                        ItemPool.Enqueue(item);
                    }
                }
                else
                {
                    if (item == null)
                    {
                        item = ItemPool.Count <= 0 ? GameObject.Instantiate(itemSample, content).GetComponent<ScrollItem>() : ItemPool.Dequeue();
                        item.Index = i;
                        item.transform.SetParent(slotList[i].transform);
                        item.SetActive(true);
                        item.transform.localPosition = Vector3.zero;
                        item.SetData(dataList[i]);
                        itemList.Add(item);
                    }
                }
            }

            if (itemList.Count > 0)
            {
                itemList.Sort((ScrollItem a, ScrollItem b) =>
                {
                    return a.Index.CompareTo(b.Index);
                });

                minUsedIndex = itemList[0].Index;
                maxUsedIndex = itemList[itemList.Count - 1].Index;
            }

            UpdateSnapedIndex();
            itemList.ForEach((item) => item.UpdateItem(this));
        }

        /// <summary>
        /// Center with an even count compares the two middle items. For example, with bound items
        /// 3, 4, 5 and 6, it takes whichever of 4 and 5 has its slot center closer to the view
        /// center. With an odd count such as 3 to 7, (3 + 7) / 2 gives 5.
        /// </summary>
        private void UpdateSnapedIndex()
        {

            switch (snapPosition)
            {
                case SnapPosition.Front:
                    // The first bound item, which may be only partly visible.
                    snappedIndex = minUsedIndex;
                    break;
                case SnapPosition.Center:
                    if (itemList.Count > 0 && itemList.Count % 2 == 0)
                    {
                        int minimumCenterIndex = Mathf.Clamp(itemList.Count / 2 - 1, 0, itemList.Count - 1);
                        int maximumCenterIndex = Mathf.Clamp(itemList.Count / 2, 0, itemList.Count - 1);
                        Vector2 viewCenter = viewRect.rect.position + viewRect.rect.size * 0.5f;

                        int minIndex = itemList[minimumCenterIndex].Index;
                        var minSlot = slotList[minIndex].transform;

                        RectTransform slotTransform = minSlot as RectTransform;
                        Vector2 slotCenter = (slotTransform.rect.position + slotTransform.rect.size * 0.5f) + (Vector2)slotTransform.localPosition + (Vector2)content.localPosition;

                        float distanceMin = Vector2.Distance(viewCenter, slotCenter);

                        int maxIndex = itemList[maximumCenterIndex].Index;
                        var maxSlot = slotList[maxIndex].transform;
                        slotTransform = maxSlot as RectTransform;
                        slotCenter = (slotTransform.rect.position + slotTransform.rect.size * 0.5f) + (Vector2)slotTransform.localPosition + (Vector2)content.localPosition;

                        float distanceMax = Vector2.Distance(viewCenter, slotCenter);

                        snappedIndex = distanceMin < distanceMax ? minIndex : maxIndex;
                    }
                    else
                    {
                        snappedIndex = (minUsedIndex + maxUsedIndex) / 2;
                    }
                    break;
                case SnapPosition.Back:
                    snappedIndex = maxUsedIndex;
                    break;
            }
        }

        public void MoveToItem(int index, float duration = 0.5f)
        {
            MoveToItem(index, this.snapPosition, duration, false);
        }

        public void MoveToItem(int index, SnapPosition snapPos, float duration = 0.5f, bool isForcedMove = false)
        {
            if (moveChore != null)
            {
                if (moveChore.IsExecuting)
                {
                    moveChore.Cancel();
                }
            }
            moveChore = Chore.Execute(IMoveToItem(index, snapPos, duration, isForcedMove));
        }

        /// <summary> ignoreSnap: 이미 그 항목에 맞춰져 있어도 다시 옮깁니다 </summary>
        public void MoveToItem(int index, SnapPosition snapPos, bool ignoreSnap)
        {
            MoveToItem(index, snapPos, 0.5f, ignoreSnap);
        }

        private IEnumerator IMoveToItem(int index, SnapPosition snapPos, float duration, bool isForcedMove)
        {
            yield return null;
            yield return WaitFor.OnDisplaying();

            // With no data, MaxIndex is -1 and Mathf.Clamp returns -1 for any non-negative index,
            // which ends the move here.
            int _targetIndex = Mathf.Clamp(index, 0, MaxIndex);
            if (_targetIndex < 0)
            {
                yield break;
            }

            // When the view already targets this index, only the event is raised. TargetIndex 0 is
            // left out, so moving to index 0 always repositions.
            if (_targetIndex == TargetIndex && TargetIndex != 0 && !isForcedMove)
            {
                this.onIndexChanged.Invoke(TargetIndex);
                yield break;
            }

            StopMovement();

            TargetIndex = _targetIndex;

            var slot = slotList[_targetIndex].transform as RectTransform;
            // The negated slot position puts the slot at the content origin. The Vector2(1, -1)
            // factors turn widths and heights into the +x and -y directions. For example, with a
            // horizontal layout, slot x 250 and a viewport 400 wide, Center gives -250 + 200 =
            // -50.
            Vector2 contentAnchoredPos = -slot.anchoredPosition;
            switch (snapPos)
            {
                case SnapPosition.Front:
                    contentAnchoredPos += new Vector2(slot.rect.width, -slot.rect.height) * 0.5f;
                    contentAnchoredPos += new Vector2(1f, -1f) * contentLayoutGroup.spacing;
                    break;
                case SnapPosition.Center:
                    contentAnchoredPos += new Vector2(viewport.rect.width, -viewport.rect.height) * 0.5f;
                    break;
                case SnapPosition.Back:
                    contentAnchoredPos -= new Vector2(slot.rect.width, -slot.rect.height) * 0.5f;
                    contentAnchoredPos += new Vector2(viewport.rect.width, -viewport.rect.height);
                    contentAnchoredPos -= new Vector2(1f, -1f) * contentLayoutGroup.spacing;
                    break;
            }

            // The farthest scroll offsets, viewport width minus content width for x and content
            // height minus viewport height for y.
            Vector2 contentEndPos = new Vector2(-content.rect.width + viewport.rect.width, content.rect.height - viewport.rect.height);

            if (horizontal)
            {
                // For example, content 1000 wide in a viewport 400 wide gives x in the range -600
                // to 0. The other axis keeps its current value.
                contentAnchoredPos.x = Mathf.Clamp(contentAnchoredPos.x, Mathf.Min(contentEndPos.x, 0), 0);
                contentAnchoredPos.y = content.anchoredPosition.y;
            }
            else if (vertical)
            {
                contentAnchoredPos.x = content.anchoredPosition.x;
                contentAnchoredPos.y = Mathf.Clamp(contentAnchoredPos.y, 0, Mathf.Max(contentEndPos.y, 0));
            }

            if (duration > 0)
            {
                // Tweened moves raise OnIndexChanged only on completion. A move stopped by
                // StopMovement never raises it.
                contentTween = DOTween.To(() => content.anchoredPosition, (pos) =>
                {
                    content.anchoredPosition = pos;
                }, contentAnchoredPos, duration).SetEase(Ease.OutExpo);

                contentTween.OnComplete(() =>
                {
                    this.onIndexChanged.Invoke(TargetIndex);
                });

                contentTween.Play();
            }
            else
            {
                content.anchoredPosition = contentAnchoredPos;
                // An instant move refreshes the items at once, keeping items bound if the move is
                // forced.
                UpdateItem(isForcedMove);
                this.onIndexChanged.Invoke(TargetIndex);
            }
        }

        public void MoveToFront()
        {
            MoveToFront(0.5f);
        }

        /// <summary>
        /// Runs immediately, without MoveToItem's wait for display. Each scroll axis goes to 0, and
        /// any non-scrolling axis keeps its position.
        /// </summary>
        public void MoveToFront(float duration)
        {
            StopMovement();

            TargetIndex = 0;

            Vector2 front = new Vector2(horizontal ? 0 : content.anchoredPosition.x, vertical ? 0 : content.anchoredPosition.y);

            if (duration > 0)
            {
                contentTween = DOTween.To(() => content.anchoredPosition, (pos) =>
                {
                    content.anchoredPosition = pos;
                }, front, duration).SetEase(Ease.OutExpo);

                contentTween.OnComplete(() =>
                {
                    this.onIndexChanged.Invoke(TargetIndex);
                });

                contentTween.Play();
            }
            else
            {
                content.anchoredPosition = front;
                this.onIndexChanged.Invoke(TargetIndex);
            }
        }

        public void MoveToNextItem()
        {
            // Indices past either end are clamped inside IMoveToItem.
            MoveToItem(TargetIndex + 1);
        }

        public void MoveToPrevItem()
        {
            MoveToItem(TargetIndex - 1);
        }

        public void SetAlignCenter()
        {
            // Uses widths only. For example, slots 100 wide with spacing 10 and 3 slots give 330,
            // and a viewport 800 wide gives a left padding of 235. Content wider than the viewport
            // gives a negative offset, so the padding becomes 40.
            float contentWidth = slotSample.GetComponent<RectTransform>().rect.width;
            contentWidth = (contentWidth + contentLayoutGroup.spacing) * slotList.Count;
            float offset = (viewport.rect.width - contentWidth) / 2;
            contentLayoutGroup.padding.left = (int)Mathf.Max(offset, 40);
        }

        private void SnapToItem()
        {
            if (snapToItem == false)
            {
                return;
            }

            // One slot's size along the scroll axis is the unit for distance and speed.
            var dist = (slotList[TargetIndex].transform as RectTransform);
            float minimumGap = horizontal ? dist.rect.width : dist.rect.height;
            // Positive when the content moved toward later items, that is left when horizontal or
            // up when vertical.
            float dragDistance = horizontal ? (dragStartPos.x - content.localPosition.x) : (content.localPosition.y - dragStartPos.y);
            int tempSnapedIndex = snappedIndex;
            // Divides by whole seconds rounded up, so any drag shorter than one second divides by
            // 1.
            float velocity = dragDistance / Mathf.CeilToInt(Time.time - dragStartTime);

            // A drag shorter than one slot steps one index from TargetIndex in the drag direction.
            // After a tap, the sentinel start makes the distance huge and the velocity branch is
            // blocked, so snappedIndex from UpdateSnapedIndex is used.
            if (Mathf.Abs(dragDistance) < minimumGap)
            {
                if (dragDistance > 0)
                {
                    snappedIndex = TargetIndex + 1;
                }
                else if (dragDistance < 0)
                {
                    snappedIndex = TargetIndex - 1;
                }
            }
            else if (dragStartPos != MAX_VALUE && Mathf.Abs(velocity * speedRate) > minimumGap)
            {
                // For example, a speed of 900 per second with slots 200 wide adds 4. A long but
                // slow drag keeps the visible-based snappedIndex.
                snappedIndex += ((int)(velocity / minimumGap));
            }

            snappedIndex = Mathf.Clamp(snappedIndex, 0, MaxIndex);

            // The duration grows by 0.125 s per index moved. For example, going from 2 to 6 takes
            // 0.75 + 0.5 = 1.25 s.
            MoveToItem(snappedIndex, this.snapPosition, 0.75f + Mathf.Abs(Mathf.Abs(tempSnapedIndex - snappedIndex)) * 0.125f);
        }
    }
}
